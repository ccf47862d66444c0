/*
 * Describes one addressable item by access path, index and optional sub-index. It derives both a
 * string id and the matching gRPC data type from the contract data type through a static lookup
 * table. The constructor computes these values once. It also copies the connection's integer
 * handle, so later changes to the connection's handle are not seen here.
 */
using System;
using System.Collections.Generic;
using Lanrovel.AdapterProtocol.gRPC.Generated;
using Lanrovel.Engineering.Communication.Contracts.Model;
using ItemDataType = Lanrovel.Engineering.Communication.Contracts.Model.ItemDataType;
using GrpcItemDataType = Lanrovel.AdapterProtocol.gRPC.Generated.ItemDataType;

namespace Lanrovel.Adapters.Communication.Ld2
{
    internal class AdsItemDefinition : IItemDefinition
    {
        /// <summary>
        /// Maps each listed contract data type to the gRPC type of the same name. A type missing
        /// from this table makes the indexer lookup throw KeyNotFoundException, both during
        /// construction and in GetItemId.
        /// </summary>
        private static Dictionary<ItemDataType, GrpcItemDataType> keyValuePairs = new Dictionary<ItemDataType, GrpcItemDataType>()
        {
            {ItemDataType.String, GrpcItemDataType.String },
            {ItemDataType.ArrayOfByte, GrpcItemDataType.ArrayOfByte },
            {ItemDataType.Bool, GrpcItemDataType.Bool },
            {ItemDataType.Sbyte, GrpcItemDataType.Sbyte },
            {ItemDataType.Byte, GrpcItemDataType.Byte },
            {ItemDataType.DateTime, GrpcItemDataType.DateTime },
            {ItemDataType.Double, GrpcItemDataType.Double },
            {ItemDataType.Float, GrpcItemDataType.Float },
            {ItemDataType.Undefined, GrpcItemDataType.Undefined },
            {ItemDataType.Short, GrpcItemDataType.Short },
            {ItemDataType.Int, GrpcItemDataType.Int },
            {ItemDataType.Long, GrpcItemDataType.Long },
            {ItemDataType.Ushort, GrpcItemDataType.Ushort },
            {ItemDataType.Uint, GrpcItemDataType.Uint },
            {ItemDataType.Ulong, GrpcItemDataType.Ulong },
        };

        public AdsItemDefinition(AdsLd2Connection connection
            , string accessPath
            , int index
            , int subIndex
            , ItemDataType dataType
            , bool isActive
            , int byteLength)
        {
            this.connection = connection;
            Index = index;
            SubIndex = subIndex;
            // GetItemId does its own table lookup, so it does not depend on ItemDataTypeGrpc being
            // set first.
            ItemId = GetItemId(accessPath, index, subIndex, dataType);
            ItemDataType = dataType;
            IsActive = isActive;
            ConnectionHandle = connection.ConnectionHandle;
            ItemDataTypeGrpc = GetAdsDataType(ItemDataType);
            ByteLength = byteLength;
        }

        public string Id => ItemId;

        public bool IsActive { get; set; }

        public int Index { get; private set; }

        public int SubIndex { get; private set; }

        public int ByteLength { get; private set; }

        /// <summary>
        /// Neither handle is set by the constructor; they stay 0 and null until a caller assigns
        /// them.
        /// </summary>
        public int ItemHandle { get; set; }

        public ItemDefinitionHandle ItemHandleGrpc { get; set; }

        public AdsLd2Connection connection { get; private set; }

        public string ItemId { get; private set; }

        public ItemDataType ItemDataType { get; private set; }

        public GrpcItemDataType ItemDataTypeGrpc { get; private set; }

        public int ConnectionHandle { get; private set; }

        public static string GetItemId(string accessPath, int index, int subIndex, ItemDataType dataType)
        {
            // A sub-index of 0 means "none" and drops the s segment, so path "A", index 5, Int
            // gives "Apari5dInt". Sub-index 2 gives "Apari5s2dInt", and a negative sub-index also
            // takes the second branch.
            if (subIndex == 0)
            {
                return string.Format("{0}pari{1}d{2}", accessPath, index, GetAdsDataType(dataType));
            }
            else {
                return string.Format("{0}pari{1}s{2}d{3}", accessPath, index, subIndex, GetAdsDataType(dataType));
            }
        }

        /// <summary>
        /// Formatting the returned enum in GetItemId writes its member name, such as "Int", into
        /// the id.
        /// </summary>
        private static GrpcItemDataType GetAdsDataType(ItemDataType dataType) => keyValuePairs[dataType];
    }
}
