/*
 * Three protobuf messages share one shape: an optional ChannelHandle in field 2 and a repeated
 * list of item messages in field 3, with the write request adding an int32 Client in field 4.
 * Serializing goes through IBufferMessage: WriteTo and MergeFrom(CodedInputStream) hand the stream
 * to the library, which calls back into InternalWriteTo and InternalMergeFrom. CalculateSize must
 * match InternalWriteTo byte for byte, because the library sizes length prefixes with it. Tags the
 * parser does not handle are kept in _unknownFields and written again after the known fields, so
 * they survive a parse and reserialize.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

namespace Lanrovel.AdapterProtocol.gRPC.Generated {

  #region Messages
  /// <summary>
  /// Message holding an optional channel handle plus a list of ItemDefinitionReadResponse entries;
  /// the DebuggerDisplay attribute makes the debugger show the JSON text from ToString.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class BulkReadDefinitionResponse : pb::IMessage<BulkReadDefinitionResponse>
      , pb::IBufferMessage
  {
    /// <summary>
    /// One parser shared by all callers; its factory builds an empty instance that parsing then
    /// fills through InternalMergeFrom.
    /// </summary>
    private static readonly pb::MessageParser<BulkReadDefinitionResponse> _parser = new pb::MessageParser<BulkReadDefinitionResponse>(() => new BulkReadDefinitionResponse());
    /// <summary>
    /// Holds wire fields whose tags this class does not handle; it stays null until the first such
    /// field arrives, and every method below treats null as empty.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<BulkReadDefinitionResponse> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 49 is this message's position in the MessageTypes list built by MessagesReflection;
      // it has to stay in step with that list's order or reflection and JSON output would describe
      // another type.
      get { return global::Lanrovel.AdapterProtocol.gRPC.Generated.MessagesReflection.Descriptor.MessageTypes[49]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      // Explicit interface member so code holding only an IMessage reference still reaches the
      // static descriptor.
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public BulkReadDefinitionResponse() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public BulkReadDefinitionResponse(BulkReadDefinitionResponse other) : this() {
      // Deep copy: the handle is cloned rather than shared, so changing the copy's handle leaves
      // the source untouched, and a null handle stays null.
      handleChannel_ = other.handleChannel_ != null ? other.handleChannel_.Clone() : null;
      // Cloning a RepeatedField of messages clones each element as well, so the two lists share no
      // entries.
      itemResponses_ = other.itemResponses_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public BulkReadDefinitionResponse Clone() {
      return new BulkReadDefinitionResponse(this);
    }

    /// <summary>Field number for the "handle_channel" field.</summary>
    public const int HandleChannelFieldNumber = 2;
    /// <summary>
    /// Null means field 2 is absent; InternalWriteTo, CalculateSize, GetHashCode and MergeFrom all
    /// skip it then.
    /// </summary>
    private global::Lanrovel.AdapterProtocol.gRPC.Generated.ChannelHandle handleChannel_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Lanrovel.AdapterProtocol.gRPC.Generated.ChannelHandle HandleChannel {
      get { return handleChannel_; }
      // There is no null check, so assigning null clears the field instead of throwing.
      set {
        handleChannel_ = value;
      }
    }

    /// <summary>Field number for the "item_responses" field.</summary>
    public const int ItemResponsesFieldNumber = 3;
    /// <summary>
    /// Tag 26 is (3 &lt;&lt; 3) | 2, field 3 with the length-delimited wire type; every list
    /// element is written as its own tag, length and payload, and ItemDefinitionReadResponse.Parser
    /// reads each one back.
    /// </summary>
    private static readonly pb::FieldCodec<global::Lanrovel.AdapterProtocol.gRPC.Generated.ItemDefinitionReadResponse> _repeated_itemResponses_codec
        = pb::FieldCodec.ForMessage(26, global::Lanrovel.AdapterProtocol.gRPC.Generated.ItemDefinitionReadResponse.Parser);
    /// <summary>
    /// Readonly and reachable only through a getter, so callers add and remove entries in place;
    /// only the copy constructor assigns a different list.
    /// </summary>
    private readonly pbc::RepeatedField<global::Lanrovel.AdapterProtocol.gRPC.Generated.ItemDefinitionReadResponse> itemResponses_ = new pbc::RepeatedField<global::Lanrovel.AdapterProtocol.gRPC.Generated.ItemDefinitionReadResponse>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Lanrovel.AdapterProtocol.gRPC.Generated.ItemDefinitionReadResponse> ItemResponses {
      get { return itemResponses_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // The as cast yields null for any other type, which the typed overload turns into false.
      return Equals(other as BulkReadDefinitionResponse);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(BulkReadDefinitionResponse other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // object.Equals counts two null handles as equal and a null against a set handle as unequal,
      // and otherwise calls ChannelHandle.Equals.
      if (!object.Equals(HandleChannel, other.HandleChannel)) return false;
      // List equality compares count and then each element in order, so the same entries in
      // another order are unequal.
      if(!itemResponses_.Equals(other.itemResponses_)) return false;
      // Unknown fields take part in equality, so two messages that differ only in unrecognized
      // wire data are not equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // The hash starts at 1 and XORs in each present part; an absent handle adds nothing, which
      // keeps it in line with Equals treating two nulls as equal.
      int hash = 1;
      if (handleChannel_ != null) hash ^= HandleChannel.GetHashCode();
      hash ^= itemResponses_.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Produces JSON text for logs and the debugger; it is not the wire form.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // WriteRawMessage routes back into InternalWriteTo below, which is where the field layout
      // lives.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Fields go out in ascending field number, with unknown fields last.
      if (handleChannel_ != null) {
        // 18 is (2 << 3) | 2, field 2 as length-delimited; WriteMessage then writes the handle's
        // length followed by its bytes.
        output.WriteRawTag(18);
        output.WriteMessage(HandleChannel);
      }
      // Writes one tag-26 record per element; an empty list writes nothing at all.
      itemResponses_.WriteTo(ref output, _repeated_itemResponses_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (handleChannel_ != null) {
        // The 1 is the single varint byte that tag 18 needs, and ComputeMessageSize adds the
        // length prefix to the handle's own size: a 5-byte handle gives 1 + 1 + 5 = 7.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(HandleChannel);
      }
      // Adds, for each element, one tag byte, its length prefix and the element's size.
      size += itemResponses_.CalculateSize(_repeated_itemResponses_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(BulkReadDefinitionResponse other) {
      // Merging from null does nothing rather than throwing.
      if (other == null) {
        return;
      }
      // A handle present in other is merged field by field into this one instead of replacing it;
      // if this side has none, a fresh one is created first so the two messages never share
      // other's instance.
      if (other.handleChannel_ != null) {
        if (handleChannel_ == null) {
          HandleChannel = new global::Lanrovel.AdapterProtocol.gRPC.Generated.ChannelHandle();
        }
        HandleChannel.MergeFrom(other.HandleChannel);
      }
      // Entries are appended after the existing ones, so merging the same message twice doubles
      // the list.
      itemResponses_.Add(other.itemResponses_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // ReadRawMessage parses into this instance through InternalMergeFrom without clearing it, so
      // existing values stay unless the input overrides them.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or of the current length limit, which ends the
      // loop.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any other tag, including field 2 or 3 sent with an unexpected wire type, lands here
            // and is kept in _unknownFields so it is written back on serialization.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 18: {
            // When field 2 appears more than once, later occurrences merge into the handle already
            // read, as protobuf requires for singular message fields.
            if (handleChannel_ == null) {
              HandleChannel = new global::Lanrovel.AdapterProtocol.gRPC.Generated.ChannelHandle();
            }
            input.ReadMessage(HandleChannel);
            break;
          }
          case 26: {
            // Each tag-26 record adds one element parsed with the codec's parser.
            itemResponses_.AddEntriesFrom(ref input, _repeated_itemResponses_codec);
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Message holding an optional channel handle, a list of ItemWriteRequest entries and an int32
  /// Client value.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class BulkWriteRequest : pb::IMessage<BulkWriteRequest>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<BulkWriteRequest> _parser = new pb::MessageParser<BulkWriteRequest>(() => new BulkWriteRequest());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<BulkWriteRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 50 is the entry after BulkReadDefinitionResponse's 49 in the same MessageTypes list,
      // so reordering that list moves both.
      get { return global::Lanrovel.AdapterProtocol.gRPC.Generated.MessagesReflection.Descriptor.MessageTypes[50]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public BulkWriteRequest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public BulkWriteRequest(BulkWriteRequest other) : this() {
      // As in the other copy constructors, the handle is cloned and the list's elements are cloned
      // with it.
      handleChannel_ = other.handleChannel_ != null ? other.handleChannel_.Clone() : null;
      itemRequests_ = other.itemRequests_.Clone();
      // Client is a plain int, so copying the value is all the copy needs.
      client_ = other.client_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public BulkWriteRequest Clone() {
      return new BulkWriteRequest(this);
    }

    /// <summary>Field number for the "handle_channel" field.</summary>
    public const int HandleChannelFieldNumber = 2;
    private global::Lanrovel.AdapterProtocol.gRPC.Generated.ChannelHandle handleChannel_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Lanrovel.AdapterProtocol.gRPC.Generated.ChannelHandle HandleChannel {
      get { return handleChannel_; }
      set {
        handleChannel_ = value;
      }
    }

    /// <summary>Field number for the "item_requests" field.</summary>
    public const int ItemRequestsFieldNumber = 3;
    /// <summary>
    /// Same tag-26 layout as the other lists, with ItemWriteRequest.Parser reading each element.
    /// </summary>
    private static readonly pb::FieldCodec<global::Lanrovel.AdapterProtocol.gRPC.Generated.ItemWriteRequest> _repeated_itemRequests_codec
        = pb::FieldCodec.ForMessage(26, global::Lanrovel.AdapterProtocol.gRPC.Generated.ItemWriteRequest.Parser);
    private readonly pbc::RepeatedField<global::Lanrovel.AdapterProtocol.gRPC.Generated.ItemWriteRequest> itemRequests_ = new pbc::RepeatedField<global::Lanrovel.AdapterProtocol.gRPC.Generated.ItemWriteRequest>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Lanrovel.AdapterProtocol.gRPC.Generated.ItemWriteRequest> ItemRequests {
      get { return itemRequests_; }
    }

    /// <summary>Field number for the "client" field.</summary>
    public const int ClientFieldNumber = 4;
    /// <summary>
    /// A proto3 scalar whose default is 0; a 0 is never written, so a sent 0 and an absent field
    /// read back the same.
    /// </summary>
    private int client_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int Client {
      get { return client_; }
      set {
        client_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as BulkWriteRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(BulkWriteRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!object.Equals(HandleChannel, other.HandleChannel)) return false;
      if(!itemRequests_.Equals(other.itemRequests_)) return false;
      // Compared by value; 0 on both sides counts as equal whether or not it came over the wire.
      if (Client != other.Client) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (handleChannel_ != null) hash ^= HandleChannel.GetHashCode();
      hash ^= itemRequests_.GetHashCode();
      // Skipping 0 leaves the hash unchanged for a default Client, matching the way writing leaves
      // it out.
      if (Client != 0) hash ^= Client.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (handleChannel_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(HandleChannel);
      }
      itemRequests_.WriteTo(ref output, _repeated_itemRequests_codec);
      // Zero is omitted; 32 is (4 << 3) | 0, field 4 with the varint wire type.
      if (Client != 0) {
        output.WriteRawTag(32);
        // Negative values are written sign-extended, as ten-byte varints.
        output.WriteInt32(Client);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (handleChannel_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(HandleChannel);
      }
      size += itemRequests_.CalculateSize(_repeated_itemRequests_codec);
      if (Client != 0) {
        // Must mirror the write above: Client 5 costs 1 + 1 = 2 bytes, Client 300 costs 1 + 2 = 3,
        // and Client -1 costs 1 + 10 = 11.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Client);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(BulkWriteRequest other) {
      if (other == null) {
        return;
      }
      if (other.handleChannel_ != null) {
        if (handleChannel_ == null) {
          HandleChannel = new global::Lanrovel.AdapterProtocol.gRPC.Generated.ChannelHandle();
        }
        HandleChannel.MergeFrom(other.HandleChannel);
      }
      // The incoming list's entries go after this list's entries, keeping both in order.
      itemRequests_.Add(other.itemRequests_);
      // Only a nonzero Client overwrites, so a merge can never reset Client to 0.
      if (other.Client != 0) {
        Client = other.Client;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unrecognized tags are kept here rather than dropped, so forwarding a parsed request
            // preserves them.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 18: {
            if (handleChannel_ == null) {
              HandleChannel = new global::Lanrovel.AdapterProtocol.gRPC.Generated.ChannelHandle();
            }
            input.ReadMessage(HandleChannel);
            break;
          }
          case 26: {
            itemRequests_.AddEntriesFrom(ref input, _repeated_itemRequests_codec);
            break;
          }
          case 32: {
            // When field 4 occurs more than once, each read overwrites the last, so the final
            // value wins.
            Client = input.ReadInt32();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Message with the same layout as BulkReadDefinitionResponse, but its list carries
  /// ItemWriteResponse entries.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class BulkWriteResponse : pb::IMessage<BulkWriteResponse>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<BulkWriteResponse> _parser = new pb::MessageParser<BulkWriteResponse>(() => new BulkWriteResponse());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<BulkWriteResponse> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 51 follows BulkWriteRequest's 50 in the MessageTypes list from MessagesReflection.
      get { return global::Lanrovel.AdapterProtocol.gRPC.Generated.MessagesReflection.Descriptor.MessageTypes[51]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public BulkWriteResponse() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public BulkWriteResponse(BulkWriteResponse other) : this() {
      // The copy gets its own handle and its own cloned list, so editing either message leaves the
      // other unchanged.
      handleChannel_ = other.handleChannel_ != null ? other.handleChannel_.Clone() : null;
      itemResponses_ = other.itemResponses_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public BulkWriteResponse Clone() {
      return new BulkWriteResponse(this);
    }

    /// <summary>Field number for the "handle_channel" field.</summary>
    public const int HandleChannelFieldNumber = 2;
    /// <summary>
    /// Left null when field 2 is absent, in which case nothing is written or hashed for it.
    /// </summary>
    private global::Lanrovel.AdapterProtocol.gRPC.Generated.ChannelHandle handleChannel_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Lanrovel.AdapterProtocol.gRPC.Generated.ChannelHandle HandleChannel {
      get { return handleChannel_; }
      set {
        handleChannel_ = value;
      }
    }

    /// <summary>Field number for the "item_responses" field.</summary>
    public const int ItemResponsesFieldNumber = 3;
    /// <summary>
    /// Field 3 records use tag 26 and are read back with ItemWriteResponse.Parser.
    /// </summary>
    private static readonly pb::FieldCodec<global::Lanrovel.AdapterProtocol.gRPC.Generated.ItemWriteResponse> _repeated_itemResponses_codec
        = pb::FieldCodec.ForMessage(26, global::Lanrovel.AdapterProtocol.gRPC.Generated.ItemWriteResponse.Parser);
    private readonly pbc::RepeatedField<global::Lanrovel.AdapterProtocol.gRPC.Generated.ItemWriteResponse> itemResponses_ = new pbc::RepeatedField<global::Lanrovel.AdapterProtocol.gRPC.Generated.ItemWriteResponse>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Lanrovel.AdapterProtocol.gRPC.Generated.ItemWriteResponse> ItemResponses {
      get { return itemResponses_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as BulkWriteResponse);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(BulkWriteResponse other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!object.Equals(HandleChannel, other.HandleChannel)) return false;
      // Element order matters here as well: equal entries in a different order make the messages
      // unequal.
      if(!itemResponses_.Equals(other.itemResponses_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // Only a present handle changes the hash, so two messages with null handles can still hash
      // alike.
      if (handleChannel_ != null) hash ^= HandleChannel.GetHashCode();
      hash ^= itemResponses_.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Field 2 is written first so the output follows field-number order.
      if (handleChannel_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(HandleChannel);
      }
      // Every entry becomes its own tag-26 record; none are written when the list is empty.
      itemResponses_.WriteTo(ref output, _repeated_itemResponses_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (handleChannel_ != null) {
        // One byte for tag 18 plus the length-prefixed handle; this has to match what
        // InternalWriteTo emits.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(HandleChannel);
      }
      size += itemResponses_.CalculateSize(_repeated_itemResponses_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(BulkWriteResponse other) {
      if (other == null) {
        return;
      }
      // Other's handle is folded into this one rather than assigned, creating a local handle first
      // when none exists.
      if (other.handleChannel_ != null) {
        if (handleChannel_ == null) {
          HandleChannel = new global::Lanrovel.AdapterProtocol.gRPC.Generated.ChannelHandle();
        }
        HandleChannel.MergeFrom(other.HandleChannel);
      }
      // Appends the other message's entries, so the result holds this list's entries followed by
      // the other's.
      itemResponses_.Add(other.itemResponses_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any tag besides 18 and 26 is stored unchanged so it can be written back later.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 18: {
            // A handle read earlier is reused, so a repeated field 2 merges into it instead of
            // replacing it.
            if (handleChannel_ == null) {
              HandleChannel = new global::Lanrovel.AdapterProtocol.gRPC.Generated.ChannelHandle();
            }
            input.ReadMessage(HandleChannel);
            break;
          }
          case 26: {
            // Adds one entry per tag-26 record in the order they arrive.
            itemResponses_.AddEntriesFrom(ref input, _repeated_itemResponses_codec);
            break;
          }
        }
      }
    }

  }

  #endregion
}
