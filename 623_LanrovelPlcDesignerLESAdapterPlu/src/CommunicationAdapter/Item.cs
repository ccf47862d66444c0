/*
 * Turns an item definition into a runtime item that carries a random GUID Id, the definition's
 * connection and a 64-bit runtime ID. The upper 32 bits of that ID are the connection's runtime
 * handle, and the lower 32 bits are a key built from index, sub index and data type.
 * UpdateItemData caches the last read value and reports whether it changed. Static helpers decode
 * raw byte arrays into typed values for each ItemDataType and supply matching typed defaults.
 */
namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.CommunicationAdapter
{
    using Lanrovel.Engineering.Communication.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using System;

    internal class Item : IItem
    {
        #region Fields
        /// <summary>
        /// Computed once in the constructor, so it is not recomputed if ItemDefinition or
        /// Connection is replaced later.
        /// </summary>
        private ulong runtimeID;

        /// <summary>
        /// Item Identification
        /// </summary>
        private string id;

        /// <summary>
        /// Launches BLL connection
        /// </summary>
        private IConnection connection;

        /// <summary>
        /// Item definition of current item
        /// </summary>
        private ItemDefinition itemDefinition;

        /// <summary>
        /// Item data object which represents the item: Value, ...
        /// </summary>
        private object itemData;
        #endregion

        #region Constructors
        public Item(ItemDefinition itemDefinition)
        {
            // itemDefinition must be non-null, and its Connection must be the concrete Connection
            // type; otherwise the cast in CreateRuntimeItemID throws.
            this.Connection = itemDefinition.Connection;
            this.ItemDefinition = itemDefinition;
            // Each instance gets a fresh GUID, so two items built from one definition have
            // different Ids but the same RuntimeID.
            Id = Guid.NewGuid().ToString();

            this.runtimeID = CreateRuntimeItemID(itemDefinition);
        }
        #endregion

        #region IItem Members

        public string Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        /// <summary>
        /// Gets or sets the connection to which the item will be attached.
        /// </summary>
        /// <remarks>
        /// This property must refer to an CommunicationConnection
        /// </remarks>
        public IConnection Connection
        {
            get { return this.connection; }
            set { this.connection = value; }
        }

        public ItemDefinition ItemDefinition
        {
            get { return this.itemDefinition; }
            set
            {
                this.itemDefinition = value;
            }
        }

        public ParameterId ParameterId
        {
            get { return this.ItemDefinition.ParameterId; }
        }

        public ulong RuntimeID
        {
            get { return this.runtimeID; }
        }

        public object ItemData
        {
            get { return this.itemData; }
            set { this.itemData = value; }
        }

        /// <summary>
        /// Returns true when the cached value is replaced and false when it stays the same. An
        /// error always clears the cache and returns true, even if it was already null. For
        /// example, with a cached 5, a read of 5 returns false and a read of 6 returns true.
        /// Comparison uses object Equals, so byte arrays from separate reads compare by reference
        /// and count as changed.
        /// </summary>
        public bool UpdateItemData(Engineering.IResult<IItem, object> readResult)
        {
            if (readResult.HasError)
            {
                ItemData = null;
                return true;
            }
            else if (ItemData == null || !ItemData.Equals(readResult.ResultObject))
            {
                ItemData = readResult.ResultObject;
                return true;
            }

            return false;
        }
        #endregion

        public static ulong CreateRuntimeItemID(ItemDefinition itemDefinition)
        {
            // The handle is widened to ulong before the shift so its bits are not lost. For
            // example, handle 3 and key 0x20000107 give 0x0000000320000107.
            return ((ulong)((Connection)itemDefinition.Connection).RuntimeConnectionHandle << 32) | GetItemRuntimeKey(itemDefinition);
        }

        public static UInt32 GetItemRuntimeKey(ItemDefinition itemDefinition)
        {
            ItemDataType itemDataType = itemDefinition.DataType;
            // Index fills bits 16 to 31, SubIndex bits 8 to 15, and the low byte is the enum value
            // of the data type, except for ByteArray, which uses the fixed 0xD1. For example,
            // Index 0x2000, SubIndex 1 and a type value of 7 give 0x20000107.
            if (itemDefinition.DataType == ItemDataType.ByteArray)
                return ((UInt32)itemDefinition.Index << 16) | ((UInt32)itemDefinition.SubIndex << 8) | 0xD1;
            else
                return ((UInt32)itemDefinition.Index << 16) | ((UInt32)itemDefinition.SubIndex << 8) | Convert.ToByte(itemDataType);
        }

        /// <summary>
        /// Numeric types are read from offset 0 in the platform's byte order via BitConverter. Any
        /// exception, such as a null value, a wrong array type or an array that is too short,
        /// yields null, as does a data type not listed.
        /// </summary>
        public static object GetConvertedRuntimeValue(ItemDataType dataType, object parValue)
        {
            try
            {
                switch (dataType)
                {
                    case ItemDataType.Int16:    // short
                        return BitConverter.ToInt16((byte[])parValue, 0);
                    case ItemDataType.Int32:    // int
                        return BitConverter.ToInt32((byte[])parValue, 0);
                    case ItemDataType.Float:    // float
                        return BitConverter.ToSingle((byte[])parValue, 0);
                    case ItemDataType.Double:   // double
                        return BitConverter.ToDouble((byte[])parValue, 0);
                    case ItemDataType.Date:     // DateTime
                        // The bytes hold an OLE Automation date as a double, so 0.0 decodes to the
                        // OLE Automation epoch.
                        return DateTime.FromOADate(BitConverter.ToDouble((byte[])parValue, 0));
                    case ItemDataType.String:   // string
                        return parValue.ToString();
                    case ItemDataType.Bool:     // bool
                        // Any non-zero first byte decodes as true.
                        return (((byte[])parValue)[0] > 0);
                    case ItemDataType.SByte:    //= signed byte
                        return ((sbyte[])parValue)[0];
                    case ItemDataType.Byte:     // byte
                        return ((byte[])parValue)[0];
                    case ItemDataType.UInt16:   // unsigned short
                        return BitConverter.ToUInt16((byte[])parValue, 0);
                    case ItemDataType.UInt32:   // unisgned int
                        return BitConverter.ToUInt32((byte[])parValue, 0);
                    case ItemDataType.Int64:    // 64 bit
                        return BitConverter.ToInt64((byte[])parValue, 0);
                    case ItemDataType.UInt64:   // unsigned 64 bit
                        return BitConverter.ToUInt64((byte[])parValue, 0);
                    case ItemDataType.ByteArray:
                        return parValue;
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Each default is boxed as the same CLR type that GetConvertedRuntimeValue returns for
        /// that data type, so the two can be compared with Equals. Unlisted types yield null.
        /// </summary>
        public static object GetConvertedDefaultValue(ItemDataType dataType)
        {
            try
            {
                switch (dataType)
                {
                    case ItemDataType.Int16:    // short
                        return (short)0;
                    case ItemDataType.Int32:    // int
                        return (int)0;
                    case ItemDataType.Float:    // float
                        return (float)0;
                    case ItemDataType.Double:   // double
                        return (double)0;
                    case ItemDataType.Date:     // DateTime
                        return DateTime.FromOADate(0);
                    case ItemDataType.String:   // string
                        return "";
                    case ItemDataType.Bool:     // bool
                        return (bool)false;
                    case ItemDataType.SByte:    //= signed byte
                        return new sbyte();
                    case ItemDataType.Byte:     // byte
                        return new byte();
                    case ItemDataType.UInt16:   // unsigned short
                        return new ushort();
                    case ItemDataType.UInt32:   // unisgned int
                        return new uint();
                    case ItemDataType.Int64:    // 64 bit
                        return (long)0; ;
                    case ItemDataType.UInt64:   // unsigned 64 bit
                        return new ulong();
                    case ItemDataType.ByteArray:// byte array
                        // A new empty array is returned on each call, so callers never share one
                        // instance.
                        return new byte[] { };
                }

                return null;
            }
            catch
            {
                return null;
            }
        }
    }
}
