using System;
using Lanrovel.Engineering.Communication.Contracts.Model;


namespace Lanrovel.Adapters.Communication.OpcUa
{
    /// <summary>
    /// Templates for creating an <see cref="OpcUaItem"/>.
    /// </summary>
    public class OpcUaItemDefinition : IItemDefinition
    {
        private readonly OpcUaConnection opcUaConnection;
        private readonly string itemId;
        private readonly ItemDataType dataType;

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaItemDefinition" /> class by the parameters of a <see cref="OpcUaItem"/>.
        /// </summary>
        /// <param name="opcUaConnection">A OpcUaConnection.</param>
        /// <param name="fieldBusAdapter">The field bus adapter.</param>
        /// <param name="deviceId">The area.</param>
        /// <param name="code">The code.</param>
        /// <param name="subCode">The sub code.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="isIndex"></param>
        public OpcUaItemDefinition(OpcUaConnection opcUaConnection, string fieldBusAdapter, uint deviceId, int code, int subCode, ItemDataType dataType, bool isIndex)
        {
            this.opcUaConnection = opcUaConnection;

            // With isIndex the code is used as the index directly; otherwise it is an offset down
            // from 0x5FFF, e.g. code 10 gives index 24565. The id embeds device, index, subindex
            // and OPC type code, e.g. device 3, index 190, subindex 0, code 4 gives
            // "3pari190s0d4".
            if (isIndex)
            {
                this.itemId = $"{deviceId}pari{code}s{subCode}d{GetOpcDataType(dataType)}";
                Index = (uint) code;
            }
            else
            {
                this.itemId = $"{deviceId}pari{0x5FFF - code}s{subCode}d{GetOpcDataType(dataType)}";
                Index = (uint)(0x5FFF - code);
            }

            SubIndex = (uint) subCode;
            this.dataType = dataType;
            this.IsActive = false;

            // When the connection's channel is not an OpcUaChannel, ClientHandle stays 0.
            if (!(opcUaConnection.Channel is OpcUaChannel upcUaChannel))
            {
                return;
            }

            this.ClientHandle = upcUaChannel.GetClientHandle();
        }

        /// <summary>
        /// Gets the id of this item definition.
        /// </summary>
        public string Id => this.ItemId;


        /// <summary>
        /// Gets a value indicating whether this instance is active if the item definition has been a basis for the creation of an <see cref="OpcUaItem"/>.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Gets the index of the item.
        /// </summary>
        public uint Index { get; private set; }

        /// <summary>
        /// Gets the sub index of the item.
        /// </summary>
        public uint SubIndex { get; private set; }

        /// <summary>
        /// Gets the OpcUaConnection this definition referes.
        /// </summary>
        public OpcUaConnection OpcUaConnection => this.opcUaConnection;

        /// <summary>
        /// Gets the id of this definition. This is the relative path in the address nodespace e.g. "3pari190s0d4".
        /// This returns the base OPC UA Server NodeId based on Namespace = 6.
        /// Could also be ns=7 in PLC NameSpace.
        /// </summary>
        public string ItemId => this.itemId;

        /// <summary>
        /// Gets the type of the data of the contents an item.
        /// </summary>
        public ItemDataType DataType => this.dataType;

        /// <summary>
        /// Gets the client handle.
        /// </summary>
        /// <value>The client handle.</value>
        public int ClientHandle { get; }

        
        public static short GetOpcDataType(ItemDataType dataType)
        {
            // By default the enum value itself is the OPC type code; only the listed types are
            // remapped. The result is used both in item ids and in ParameterInformation.DataType,
            // so changing it changes both.
            short retValue = (short)dataType;

            if (dataType == ItemDataType.SByte)
            {
                retValue = 16;
            }
            else if (dataType == ItemDataType.Byte)
            {
                retValue = 17;
            }
            else if (dataType == ItemDataType.Int16)
            {
                retValue = 18;
            }
            else if (dataType == ItemDataType.UInt16)
            {
                retValue = 19;
            }
            else if (dataType == ItemDataType.UInt64)
            {
                retValue = 102;
            }
            else if (dataType == ItemDataType.Int64)
            {
                retValue = 101;               
            }

            return retValue;
        }

        public static Type GetOpcUaDataType(ItemDataType dataType)
        {
            switch (dataType)
            {
                case ItemDataType.Bool:
                    return typeof(bool);
                case ItemDataType.SByte:
                    return typeof(sbyte);
                case ItemDataType.Byte:
                    return typeof(byte);
                case ItemDataType.Int16:
                    return typeof(short);
                case ItemDataType.UInt16:
                    return typeof(ushort);
                case ItemDataType.Int32:
                    return typeof(int);
                case ItemDataType.UInt32:
                    return typeof(uint);
                case ItemDataType.Int64:
                    return typeof(Int64);
                case ItemDataType.UInt64:
                    return typeof(UInt64);
                case ItemDataType.String:
                    return typeof(string);
                case ItemDataType.Float:
                    return typeof(float);
                case ItemDataType.Double:
                    return typeof(double);              
                case ItemDataType.DateTime:
                    return typeof(DateTime);             
                case ItemDataType.Array:
                    return typeof(byte[]);
                // Types not listed here yield null, so callers must handle a missing CLR type.
                default:
                    return null;
            }
        }
    }
}
