/*
 * Registers the AutoMapper type maps that translate between the service's internal contract types
 * and the gRPC protocol messages, in both directions where both are needed. The constructor
 * registers the item-cache, address, definition, channel and connection maps itself, then calls
 * helpers for enums, values, request/response pairs and handles. A pair of private Convert
 * overloads turns arbitrary CLR values into the protocol Value union and back, and the value maps
 * route every object?/Value conversion through them. Nested members resolve through whichever map
 * in this profile matches their types, so the maps depend on one another.
 */
using AutoMapper;
using AutoMapper.Extensions.EnumMapping;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.WellKnownTypes;
using Lanrovel.AdapterProtocol.gRPC.Generated;
using Lanrovel.Communication.Ld2.Service.Contracts.Cache;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;
using ItemAddress = Lanrovel.AdapterProtocol.gRPC.Generated.ItemAddress;
using ItemDataType = Lanrovel.AdapterProtocol.gRPC.Generated.ItemDataType;
using ItemDefinitionConfiguration = Lanrovel.AdapterProtocol.gRPC.Generated.ItemDefinitionConfiguration;
using ItemDefinitionHandle = Lanrovel.AdapterProtocol.gRPC.Generated.ItemDefinitionHandle;
using ItemDefinitionInfo = Lanrovel.AdapterProtocol.gRPC.Generated.ItemDefinitionInfo;
using ItemHandle = Lanrovel.AdapterProtocol.gRPC.Generated.ItemHandle;
using ItemValueWithHandlePair = Lanrovel.AdapterProtocol.gRPC.Generated.ItemValueWithHandlePair;
using ItemGroupHandle = Lanrovel.AdapterProtocol.gRPC.Generated.ItemGroupHandle;
using ConnectionHandle = Lanrovel.AdapterProtocol.gRPC.Generated.ConnectionHandle;
using ChannelHandle = Lanrovel.AdapterProtocol.gRPC.Generated.ChannelHandle;
using ChannelStateType = Lanrovel.AdapterProtocol.gRPC.Generated.ChannelStateType;
using Value = Lanrovel.AdapterProtocol.gRPC.Generated.Value;
using ListValue = Lanrovel.AdapterProtocol.gRPC.Generated.ListValue;
using NullValue = Lanrovel.AdapterProtocol.gRPC.Generated.NullValue;
using ErrorCode = Lanrovel.Communication.Ld2.Service.Contracts.Handles.ErrorCode;
using ChannelInfo = Lanrovel.Communication.Ld2.Service.Contracts.Handles.ChannelInfo;
using ItemAddressAlias = Lanrovel.Communication.Ld2.Service.Contracts.Handles.ItemAddress;
using ItemDataTypeAlias = Lanrovel.Communication.Ld2.Service.Contracts.Handles.ItemDataType;
using ItemDefinitionConfigurationAlias = Lanrovel.Communication.Ld2.Service.Contracts.Handles.ItemDefinitionConfiguration;
using ItemDefinitionHandleAlias = Lanrovel.Communication.Ld2.Service.Contracts.Handles.ItemDefinitionHandle;
using ItemDefinitionInfoAlias = Lanrovel.Communication.Ld2.Service.Contracts.Handles.ItemDefinitionInfo;
using ItemHandleAlias = Lanrovel.Communication.Ld2.Service.Contracts.Handles.ItemHandle;
using ItemGroupHandleAlias = Lanrovel.Communication.Ld2.Service.Contracts.Handles.ItemGroupHandle;
using ConnectionHandleAlias = Lanrovel.Communication.Ld2.Service.Contracts.Handles.ConnectionHandle;
using ChannelHandleAlias = Lanrovel.Communication.Ld2.Service.Contracts.Handles.ChannelHandle;
using ChannelStateTypeAlias = Lanrovel.Communication.Ld2.Service.Contracts.Handles.ChannelStateType;
using FileHandleAlias = Lanrovel.Communication.Ld2.Service.Contracts.Handles.FileHandle;
using ProtoItemAddress = Lanrovel.AdapterProtocol.gRPC.Generated.ItemAddress;
using ProtoChannelInfo = Lanrovel.AdapterProtocol.gRPC.Generated.ChannelInfo;
using ProtoConnectionInfo = Lanrovel.AdapterProtocol.gRPC.Generated.ConnectionInfo;

namespace Lanrovel.Communication.Ld2.Server.Mapping;

/// <summary>
/// Holds all maps for this server in one profile, so that member maps can find the element and
/// handle maps they need.
/// </summary>
public class AutoMappingProfile : Profile
{
    public AutoMappingProfile()
    {
        // The definition handle comes from the cache entry while the item handle comes from the
        // result itself. Error takes the numeric Value of the entry's error code.
        CreateMap<ItemCacheCreateItemsResult, ItemValueWithHandlePair>()
            .ForMember(p => p.Value, opt => opt.MapFrom(r => r.Entry.Value))
            .ForMember(p => p.DataType, opt => opt.MapFrom(r => r.Entry.Info.DataType))
            .ForMember(p => p.Error, opt => opt.MapFrom(r => r.Entry.Error.Value))
            .ForMember(p => p.HandleDefintion, opt => opt.MapFrom(r => r.Entry.Handle))
            .ForMember(p => p.HandleItem, opt => opt.MapFrom(r => r.Handle));

        // Same shape as the pair map above, without the definition handle.
        CreateMap<ItemCacheCreateItemsResult, ItemReadResponse>()
            .ForMember(r => r.Value, opt => opt.MapFrom(r => r.Entry.Value))
            .ForMember(r => r.DataType, opt => opt.MapFrom(r => r.Entry.Info.DataType))
            .ForMember(r => r.Error, opt => opt.MapFrom(r => r.Entry.Error.Value))
            .ForMember(r => r.HandleItem, opt => opt.MapFrom(r => r.Handle));

        // Data type and handle both come from the entry's Info rather than from top-level members.
        CreateMap<IItemCacheDefinitionEntry, ItemDefinitionReadResponse>()
            .ForMember(r => r.DataType, opt => opt.MapFrom(e => e.Info.DataType))
            .ForMember(r => r.HandleItem, opt => opt.MapFrom(e => e.Info.Handle));
        // The alias address is built through its constructor, so these parameter names must match
        // the constructor's parameter names.
        CreateMap<ItemAddress, ItemAddressAlias>()
            .ForCtorParam("major", x => x.MapFrom(e => e.Major))
            .ForCtorParam("minor", x => x.MapFrom(e => e.Minor));

        // Maps the opposite direction by matching member names only.
        CreateMap<ItemAddressAlias, ProtoItemAddress>();

        CreateMap<ItemDefinitionConfiguration, ItemDefinitionConfigurationAlias>()
            .ForMember(c => c.DataType, opt => opt.MapFrom(c => c.DataType))
            .ForMember(c => c.Address, opt => opt.MapFrom(c => c.Address));

        // The handle is renamed to HandleItemDefinition, and the handle itself converts through
        // the handle maps registered later.
        CreateMap<ItemDefinitionInfoAlias, ItemDefinitionInfo>()
            .ForMember(i => i.HandleItemDefinition, opt => opt.MapFrom(i => i.Handle))
            .ForMember(i => i.Address, opt => opt.MapFrom(i => i.Address));

        // Id is renamed to Identification on the wire.
        CreateMap<ChannelInfo, ProtoChannelInfo>()
            .ForMember(i => i.Identification, opt => opt.MapFrom(i => i.Id))
            .ForMember(i => i.Handle, opt => opt.MapFrom(i => i.Handle));

        // A null connection string becomes an empty string, because generated protobuf string
        // setters reject null.
        CreateMap<IConnectionInfo, ProtoConnectionInfo>()
            .ForMember(i => i.Id, opt => opt.MapFrom(i => i.Address.ConnectionString ?? ""))
            .ForMember(i => i.SupportsFileAccess, opt => opt.MapFrom(i => i.IsFileAccessSupported));

        // These helpers only add more maps to this same profile, so their order does not affect
        // the result.
        CreateEnumMappings();
        CreateValueMappings();
        CreateRequestResponseMappings();
        CreateHandleMappings();
    }

    /// <summary>
    /// Checks string and byte[] before IEnumerable because both are enumerable; otherwise "ab"
    /// would become a list of two chars. Any other sequence becomes a ListValue by converting each
    /// element recursively, so int[]{1,2} gives a list of two NumberIntValue entries. Values that
    /// fit in int go to the int field, while uint goes to the long field because it can exceed
    /// int's range. Float widens to double, and char becomes a one-character string. DateTime is
    /// relabelled as UTC without shifting its clock time, since ToTimestamp requires UTC kind.
    /// Unmatched types such as decimal become a null Value.
    /// </summary>
    private static Value Convert(object? value)
    {
        return value switch
        {
            null => new Value { Null = NullValue.NullValue },
            string s => new Value { StringValue = s },
            byte[] b => new Value { ByteArrayValue = ByteString.CopyFrom(b) },
            System.Collections.IEnumerable s => new Value
            {
                ListValue = new ListValue { Values = { s.Cast<object>().Select(Convert) } }
            },
            bool b => new Value { BoolValue = b },
            byte num => new Value { NumberIntValue = num },
            sbyte num => new Value { NumberIntValue = num },
            short num => new Value { NumberIntValue = num },
            ushort num => new Value { NumberIntValue = num },
            int num => new Value { NumberIntValue = num },
            uint num => new Value { NumberLongValue = num },
            long num => new Value { NumberLongValue = num },
            ulong num => new Value { NumberUlongValue = num },
            double num => new Value { NumberDoubleValue = num },
            float num => new Value { NumberDoubleValue = num },
            char ch => new Value { StringValue = ch.ToString() },
            DateTime dt => new Value { DateTime = DateTime.SpecifyKind(dt, DateTimeKind.Utc).ToTimestamp() },
            _ => new Value { Null = NullValue.NullValue }
        };
    }

    /// <summary>
    /// Numbers come back as the wire type, not the type originally sent: a byte sent as
    /// NumberIntValue returns as a boxed int. Lists come back as object[] and are converted
    /// recursively. Timestamps become UTC DateTime values. The Null kind and an unset kind both
    /// fall to the default arm and yield an empty string.
    /// </summary>
    private static object Convert(Value val)
    {
        return val.KindCase switch
        {
            Value.KindOneofCase.NumberIntValue => val.NumberIntValue,
            Value.KindOneofCase.NumberLongValue => val.NumberLongValue,
            Value.KindOneofCase.NumberUlongValue => val.NumberUlongValue,
            Value.KindOneofCase.NumberDoubleValue => val.NumberDoubleValue,
            Value.KindOneofCase.StringValue => val.StringValue,
            Value.KindOneofCase.BoolValue => val.BoolValue,
            Value.KindOneofCase.ListValue => val.ListValue.Values.Select(Convert).ToArray(),
            Value.KindOneofCase.DateTime => val.DateTime.ToDateTime(),
            Value.KindOneofCase.ByteArrayValue => val.ByteArrayValue.ToArray(),
            _ => ""
        };
    }

    /// <summary>
    /// Enum members are paired by name, and ReverseMap registers the opposite direction with the
    /// same rule.
    /// </summary>
    private void CreateEnumMappings()
    {
        CreateMap<ItemDataType, ItemDataTypeAlias>()
            .ConvertUsingEnumMapping(opt => opt.MapByName()).ReverseMap();
        CreateMap<ChannelStateType, ChannelStateTypeAlias>()
            .ConvertUsingEnumMapping(opt => opt.MapByName()).ReverseMap();
    }

    /// <summary>
    /// Each handle pair maps both ways by member names. File handles travel as a bare int on the
    /// wire, unwrapped through Value and rewrapped through the constructor.
    /// </summary>
    private void CreateHandleMappings()
    {
        CreateMap<ItemDefinitionHandle, ItemDefinitionHandleAlias>().ReverseMap();
        CreateMap<ItemGroupHandle, ItemGroupHandleAlias>().ReverseMap();
        CreateMap<ConnectionHandle, ConnectionHandleAlias>().ReverseMap();
        CreateMap<ChannelHandle, ChannelHandleAlias>().ReverseMap();
        CreateMap<ItemHandle, ItemHandleAlias>().ReverseMap();
        CreateMap<FileHandleAlias, int>().ConvertUsing(h => h.Value);
        CreateMap<int, FileHandleAlias>().ConvertUsing(i => new FileHandleAlias(i));
    }

    /// <summary>
    /// Each map copies same-named fields, such as handles, from a request into its response.
    /// Ignored members are result data filled in elsewhere, so they are excluded from mapping and
    /// from configuration validation.
    /// </summary>
    private void CreateRequestResponseMappings()
    {
        CreateMap<AddItemsRequest, AddItemsResponse>()
            .ForMember(r => r.Handles, opt => opt.Ignore());
        CreateMap<BulkReadRequest, BulkReadResponse>()
            .ForMember(r => r.ItemResponses, opt => opt.Ignore());
        CreateMap<BulkReadDefinitionRequest, BulkReadDefinitionResponse>()
            .ForMember(r => r.ItemResponses, opt => opt.Ignore());
        CreateMap<ItemDefinitionWriteRequest, ItemDefinitionWriteResponse>()
            .ForMember(r => r.Error, opt => opt.Ignore());
        CreateMap<ItemWriteRequest, ItemWriteResponse>()
            .ForMember(r => r.Error, opt => opt.Ignore());
        CreateMap<ItemGroupCloseRequest, ItemGroupCloseResponse>();
        // Each request element is mapped to a response element through the map registered for
        // those element types.
        CreateMap<BulkWriteDefinitionRequest, BulkWriteDefinitionResponse>()
            .ForMember(r => r.ItemResponses, opt => opt.MapFrom(r => r.ItemRequests));
        CreateMap<BulkWriteRequest, BulkWriteResponse>()
            .ForMember(r => r.ItemResponses, opt => opt.MapFrom(r => r.ItemRequests));
        CreateMap<ChangeCurrentDirectoryRequest, ChangeCurrentDirectoryResponse>();
        // Both channel open and close produce a ChannelStateResponse; the resulting State is set
        // elsewhere.
        CreateMap<ChannelCloseRequest, ChannelStateResponse>()
            .ForMember(r => r.State, opt => opt.Ignore());
        CreateMap<ConfigurationRequest, ConfigurationResponse>();
        CreateMap<CreateItemDefinitionRequest, CreateItemDefinitionResponse>()
            .ForMember(r => r.Infos, opt => opt.Ignore());
        CreateMap<DeleteDirectoryRequest, DeleteDirectoryResponse>()
            .ForMember(r => r.Error, opt => opt.Ignore())
            .ForMember(r => r.Success, opt => opt.Ignore());
        CreateMap<DeleteFileRequest, DeleteFileResponse>()
            .ForMember(r => r.Error, opt => opt.Ignore())
            .ForMember(r => r.Success, opt => opt.Ignore());
        CreateMap<AvailableConnectionsRequest, AvailableConnectionsResponse>()
            .ForMember(r => r.Connections, opt => opt.Ignore());
        CreateMap<GetConnectionRequest, GetConnectionResponse>()
            .ForMember(r => r.Info, opt => opt.Ignore());
        CreateMap<ChannelOpenRequest, ChannelStateResponse>()
            .ForMember(r => r.State, opt => opt.Ignore());
        CreateMap<ConnectionOpenCloseRequest, ConnectionOpenCloseResponse>()
            .ForMember(r => r.IsOpen, opt => opt.Ignore())
            .ForMember(r => r.IsExchangedDevice, opt => opt.Ignore());
        CreateMap<RemoveConnectionRequest, RemoveConnectionResponse>();
        CreateMap<RemoveItemDefinitionRequest, RemoveItemDefinitionResponse>();
        CreateMap<RemoveItemsRequest, RemoveItemsResponse>();
        // The response's Result starts as a copy of the request's Command.
        CreateMap<AdapterCommandRequest, AdapterCommandResponse>()
            .ForMember(r => r.Result, opt => opt.MapFrom(r => r.Command));
        CreateMap<ScanRequest, ScanResponse>()
            .ForMember(r => r.Settings, opt => opt.Ignore());
        CreateMap<AdapterSetOperationModeRequest, AdapterSetOperationModeResponse>();
        CreateMap<ItemGroupRebaseRequest, ItemGroupRebaseResponse>();
        CreateMap<ItemGroupEnableRequest, ItemGroupEnableResponse>();
        CreateMap<ItemGroupSetTimeRequest, ItemGroupSetTimeResponse>();
        CreateMap<DirectorySizeRequest, DirectorySizeResponse>()
            .ForMember(r => r.Total, opt => opt.Ignore())
            .ForMember(r => r.Free, opt => opt.Ignore());
        CreateMap<FileExistsRequest, FileExistsResponse>()
            .ForMember(r => r.Exists, opt => opt.Ignore());
        CreateMap<FileSizeRequest, FileSizeResponse>()
            .ForMember(r => r.Size, opt => opt.Ignore());
        CreateMap<ReadDirectoryRequest, ReadDirectoryResponse>()
            .ForMember(r => r.Content, opt => opt.Ignore())
            .ForMember(r => r.Raw, opt => opt.Ignore());
        CreateMap<WriteFileInitRequest, WriteFileInitResponse>()
            .ForMember(r => r.FileHandle, opt => opt.Ignore());
    }

    /// <summary>
    /// Registers the conversions for the scalar and wrapper types that appear inside messages.
    /// </summary>
    private void CreateValueMappings()
    {
        // Like Convert, this relabels the kind as UTC without shifting the time, so a local 10:00
        // becomes 10:00 UTC.
        CreateMap<DateTime, Timestamp>().ConvertUsing(x => DateTime.SpecifyKind(x, DateTimeKind.Utc).ToTimestamp());
        CreateMap<Timestamp, DateTime>().ConvertUsing(x => x.ToDateTime());

        // An ErrorCode crosses the wire as its raw uint and is rewrapped on the way back.
        CreateMap<ErrorCode, uint>().ConvertUsing(x => x.Value);
        CreateMap<uint, ErrorCode>().ConvertUsing(x => new ErrorCode(x));

        // Delegates to the Convert overloads; each lambda picks its overload by the static type of
        // its parameter.
        CreateMap<object?, Value>().ConvertUsing(value => Convert(value));
        CreateMap<Value, object?>().ConvertUsing(value => Convert(value));

        // Uses the item handle and value from the source, with the value going through the
        // object-to-Value map.
        CreateMap<ItemValueWithHandle, ItemDataChangeEntry>()
            .ForMember(e => e.HandleItem, opt => opt.MapFrom(h => h.Handle))
            .ForMember(e => e.Value, opt => opt.MapFrom(h => h.Value));
        // Both directions copy the bytes, so neither side shares a buffer with the other.
        CreateMap<byte[], ByteString>().ConvertUsing(value => ByteString.CopyFrom(value));
        CreateMap<ByteString, byte[]>().ConvertUsing(value => value.ToArray());
    }
}
