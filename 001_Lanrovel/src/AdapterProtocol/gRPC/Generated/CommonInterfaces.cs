namespace Lanrovel.AdapterProtocol.gRPC.Generated
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Google.Protobuf;
    using Google.Protobuf.Collections;
    using Google.Protobuf.Reflection;

    // ITEM_DATA_CHANGE_RESPONSE
    /// <summary>
    /// Represents the response to an asynchronous read or write.
    /// </summary>
    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class ItemDataChangeResponse : IMessage<ItemDataChangeResponse>, IMessage, IEquatable<ItemDataChangeResponse>, IDeepCloneable<ItemDataChangeResponse>, IBufferMessage
    {
        /// <summary>
        /// Field number of the HandleChannel field.
        /// </summary>
        public const int HandleChannelFieldNumber = 1;

        /// <summary>
        /// Field number of the Values field.
        /// </summary>
        public const int ValuesFieldNumber = 2;

        private static readonly MessageParser<ItemDataChangeResponse> _parser =
            new MessageParser<ItemDataChangeResponse>(() => new ItemDataChangeResponse());

        private static readonly FieldCodec<ItemDataChangeEntry> _repeated_values_codec =
            FieldCodec.ForMessage(18u, ItemDataChangeEntry.Parser);

        private readonly RepeatedField<ItemDataChangeEntry> values_ = new RepeatedField<ItemDataChangeEntry>();

        private UnknownFieldSet _unknownFields;

        private ChannelHandle handleChannel_;

        /// <summary>
        /// Initializes an empty response.
        /// </summary>
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public ItemDataChangeResponse()
        {
        }

        /// <summary>
        /// Initializes a deep copy of another response.
        /// </summary>
        /// <param name="other">The response to copy.</param>
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public ItemDataChangeResponse(ItemDataChangeResponse other) : this()
        {
            this.handleChannel_ = other.handleChannel_ != null ? other.handleChannel_.Clone() : null;
            this.values_ = other.values_.Clone();
            this._unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        /// <summary>
        /// Gets the parser for this message type.
        /// </summary>
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageParser<ItemDataChangeResponse> Parser => _parser;

        /// <summary>
        /// Gets the descriptor for this message type.
        /// </summary>
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor => MessagesReflection.Descriptor.MessageTypes[83];

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor => Descriptor;

        /// <summary>
        /// Gets or sets the channel the data changes belong to.
        /// </summary>
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public ChannelHandle HandleChannel
        {
            get { return this.handleChannel_; }
            set { this.handleChannel_ = value; }
        }

        /// <summary>
        /// Gets the item data change entries.
        /// </summary>
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public RepeatedField<ItemDataChangeEntry> Values => this.values_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public ItemDataChangeResponse Clone()
        {
            return new ItemDataChangeResponse(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return this.Equals(other as ItemDataChangeResponse);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Equals(ItemDataChangeResponse other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(other, this))
            {
                return true;
            }

            if (!object.Equals(this.HandleChannel, other.HandleChannel))
            {
                return false;
            }

            if (!this.values_.Equals(other.values_))
            {
                return false;
            }

            return object.Equals(this._unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (this.handleChannel_ != null)
            {
                hash ^= this.HandleChannel.GetHashCode();
            }

            hash ^= this.values_.GetHashCode();
            if (this._unknownFields != null)
            {
                hash ^= this._unknownFields.GetHashCode();
            }

            return hash;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override string ToString()
        {
            return JsonFormatter.ToDiagnosticString(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            if (this.handleChannel_ != null)
            {
                output.WriteRawTag(10);
                output.WriteMessage(this.HandleChannel);
            }

            this.values_.WriteTo(ref output, _repeated_values_codec);
            if (this._unknownFields != null)
            {
                this._unknownFields.WriteTo(ref output);
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (this.handleChannel_ != null)
            {
                size += 1 + CodedOutputStream.ComputeMessageSize(this.HandleChannel);
            }

            size += this.values_.CalculateSize(_repeated_values_codec);
            if (this._unknownFields != null)
            {
                size += this._unknownFields.CalculateSize();
            }

            return size;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(ItemDataChangeResponse other)
        {
            if (other == null)
            {
                return;
            }

            if (other.handleChannel_ != null)
            {
                if (this.handleChannel_ == null)
                {
                    this.HandleChannel = new ChannelHandle();
                }

                this.HandleChannel.MergeFrom(other.HandleChannel);
            }

            this.values_.Add((IEnumerable<ItemDataChangeEntry>)other.values_);
            this._unknownFields = UnknownFieldSet.MergeFrom(this._unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0u)
            {
                switch (tag)
                {
                    case 10:
                        if (this.handleChannel_ == null)
                        {
                            this.HandleChannel = new ChannelHandle();
                        }

                        input.ReadMessage(this.HandleChannel);
                        break;
                    case 18:
                        this.values_.AddEntriesFrom(ref input, _repeated_values_codec);
                        break;
                    default:
                        this._unknownFields = UnknownFieldSet.MergeFieldFrom(this._unknownFields, ref input);
                        break;
                }
            }
        }
    }

    // ADD_ITEMS_REQUEST
    /// <summary>
    /// Represents an AddItems request to the LD2 interface.
    /// </summary>
    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class AddItemsRequest : IMessage<AddItemsRequest>, IMessage, IEquatable<AddItemsRequest>, IDeepCloneable<AddItemsRequest>, IBufferMessage
    {
        /// <summary>
        /// Field number of the HandleChannel field.
        /// </summary>
        public const int HandleChannelFieldNumber = 2;

        /// <summary>
        /// Field number of the HandleConnection field.
        /// </summary>
        public const int HandleConnectionFieldNumber = 3;

        /// <summary>
        /// Field number of the HandleDefinitions field.
        /// </summary>
        public const int HandleDefinitionsFieldNumber = 4;

        /// <summary>
        /// Field number of the ItemGroup field.
        /// </summary>
        public const int ItemGroupFieldNumber = 5;

        /// <summary>
        /// Field number of the Client field.
        /// </summary>
        public const int ClientFieldNumber = 6;

        private static readonly MessageParser<AddItemsRequest> _parser =
            new MessageParser<AddItemsRequest>(() => new AddItemsRequest());

        private static readonly FieldCodec<ItemDefinitionHandle> _repeated_handleDefinitions_codec =
            FieldCodec.ForMessage(34u, ItemDefinitionHandle.Parser);

        private readonly RepeatedField<ItemDefinitionHandle> handleDefinitions_ = new RepeatedField<ItemDefinitionHandle>();

        private UnknownFieldSet _unknownFields;

        private ChannelHandle handleChannel_;

        private ConnectionHandle handleConnection_;

        private ItemGroupHandle itemGroup_;

        private int client_;

        /// <summary>
        /// Initializes an empty request.
        /// </summary>
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public AddItemsRequest()
        {
        }

        /// <summary>
        /// Initializes a deep copy of another request.
        /// </summary>
        /// <param name="other">The request to copy.</param>
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public AddItemsRequest(AddItemsRequest other) : this()
        {
            this.handleChannel_ = other.handleChannel_ != null ? other.handleChannel_.Clone() : null;
            this.handleConnection_ = other.handleConnection_ != null ? other.handleConnection_.Clone() : null;
            this.handleDefinitions_ = other.handleDefinitions_.Clone();
            this.itemGroup_ = other.itemGroup_ != null ? other.itemGroup_.Clone() : null;
            this.client_ = other.client_;
            this._unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        /// <summary>
        /// Gets the parser for this message type.
        /// </summary>
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageParser<AddItemsRequest> Parser => _parser;

        /// <summary>
        /// Gets the descriptor for this message type.
        /// </summary>
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor => MessagesReflection.Descriptor.MessageTypes[84];

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor => Descriptor;

        /// <summary>
        /// Gets or sets the channel handle.
        /// </summary>
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public ChannelHandle HandleChannel
        {
            get { return this.handleChannel_; }
            set { this.handleChannel_ = value; }
        }

        /// <summary>
        /// Gets or sets the connection handle.
        /// </summary>
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public ConnectionHandle HandleConnection
        {
            get { return this.handleConnection_; }
            set { this.handleConnection_ = value; }
        }

        /// <summary>
        /// Gets the item definition handles to add.
        /// </summary>
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public RepeatedField<ItemDefinitionHandle> HandleDefinitions => this.handleDefinitions_;

        /// <summary>
        /// Gets or sets the item group the items are added to.
        /// </summary>
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public ItemGroupHandle ItemGroup
        {
            get { return this.itemGroup_; }
            set { this.itemGroup_ = value; }
        }

        /// <summary>
        /// Gets or sets the client handle to use to correlate the responses to the
        /// observers.
        /// </summary>
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int Client
        {
            get { return this.client_; }
            set { this.client_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public AddItemsRequest Clone()
        {
            return new AddItemsRequest(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return this.Equals(other as AddItemsRequest);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Equals(AddItemsRequest other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(other, this))
            {
                return true;
            }

            if (!object.Equals(this.HandleChannel, other.HandleChannel))
            {
                return false;
            }

            if (!object.Equals(this.HandleConnection, other.HandleConnection))
            {
                return false;
            }

            if (!this.handleDefinitions_.Equals(other.handleDefinitions_))
            {
                return false;
            }

            if (!object.Equals(this.ItemGroup, other.ItemGroup))
            {
                return false;
            }

            if (this.Client != other.Client)
            {
                return false;
            }

            return object.Equals(this._unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (this.handleChannel_ != null)
            {
                hash ^= this.HandleChannel.GetHashCode();
            }

            if (this.handleConnection_ != null)
            {
                hash ^= this.HandleConnection.GetHashCode();
            }

            hash ^= this.handleDefinitions_.GetHashCode();
            if (this.itemGroup_ != null)
            {
                hash ^= this.ItemGroup.GetHashCode();
            }

            if (this.Client != 0)
            {
                hash ^= this.Client.GetHashCode();
            }

            if (this._unknownFields != null)
            {
                hash ^= this._unknownFields.GetHashCode();
            }

            return hash;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override string ToString()
        {
            return JsonFormatter.ToDiagnosticString(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            if (this.handleChannel_ != null)
            {
                output.WriteRawTag(18);
                output.WriteMessage(this.HandleChannel);
            }

            if (this.handleConnection_ != null)
            {
                output.WriteRawTag(26);
                output.WriteMessage(this.HandleConnection);
            }

            this.handleDefinitions_.WriteTo(ref output, _repeated_handleDefinitions_codec);
            if (this.itemGroup_ != null)
            {
                output.WriteRawTag(42);
                output.WriteMessage(this.ItemGroup);
            }

            if (this.Client != 0)
            {
                output.WriteRawTag(48);
                output.WriteInt32(this.Client);
            }

            if (this._unknownFields != null)
            {
                this._unknownFields.WriteTo(ref output);
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (this.handleChannel_ != null)
            {
                size += 1 + CodedOutputStream.ComputeMessageSize(this.HandleChannel);
            }

            if (this.handleConnection_ != null)
            {
                size += 1 + CodedOutputStream.ComputeMessageSize(this.HandleConnection);
            }

            size += this.handleDefinitions_.CalculateSize(_repeated_handleDefinitions_codec);
            if (this.itemGroup_ != null)
            {
                size += 1 + CodedOutputStream.ComputeMessageSize(this.ItemGroup);
            }

            if (this.Client != 0)
            {
                size += 1 + CodedOutputStream.ComputeInt32Size(this.Client);
            }

            if (this._unknownFields != null)
            {
                size += this._unknownFields.CalculateSize();
            }

            return size;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(AddItemsRequest other)
        {
            if (other == null)
            {
                return;
            }

            if (other.handleChannel_ != null)
            {
                if (this.handleChannel_ == null)
                {
                    this.HandleChannel = new ChannelHandle();
                }

                this.HandleChannel.MergeFrom(other.HandleChannel);
            }

            if (other.handleConnection_ != null)
            {
                if (this.handleConnection_ == null)
                {
                    this.HandleConnection = new ConnectionHandle();
                }

                this.HandleConnection.MergeFrom(other.HandleConnection);
            }

            this.handleDefinitions_.Add((IEnumerable<ItemDefinitionHandle>)other.handleDefinitions_);
            if (other.itemGroup_ != null)
            {
                if (this.itemGroup_ == null)
                {
                    this.ItemGroup = new ItemGroupHandle();
                }

                this.ItemGroup.MergeFrom(other.ItemGroup);
            }

            if (other.Client != 0)
            {
                this.Client = other.Client;
            }

            this._unknownFields = UnknownFieldSet.MergeFrom(this._unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0u)
            {
                switch (tag)
                {
                    case 18:
                        if (this.handleChannel_ == null)
                        {
                            this.HandleChannel = new ChannelHandle();
                        }

                        input.ReadMessage(this.HandleChannel);
                        break;
                    case 26:
                        if (this.handleConnection_ == null)
                        {
                            this.HandleConnection = new ConnectionHandle();
                        }

                        input.ReadMessage(this.HandleConnection);
                        break;
                    case 34:
                        this.handleDefinitions_.AddEntriesFrom(ref input, _repeated_handleDefinitions_codec);
                        break;
                    case 42:
                        if (this.itemGroup_ == null)
                        {
                            this.ItemGroup = new ItemGroupHandle();
                        }

                        input.ReadMessage(this.ItemGroup);
                        break;
                    case 48:
                        this.Client = input.ReadInt32();
                        break;
                    default:
                        this._unknownFields = UnknownFieldSet.MergeFieldFrom(this._unknownFields, ref input);
                        break;
                }
            }
        }
    }
}
