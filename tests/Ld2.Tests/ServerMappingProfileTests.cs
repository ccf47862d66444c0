using System;
using AutoMapper;
using Lanrovel.Communication.Ld2.Server.Mapping;
using Xunit;
using Handles = Lanrovel.Communication.Ld2.Service.Contracts.Handles;
using Rpc = Lanrovel.AdapterProtocol.gRPC.Generated;

namespace Ld2.Tests
{
    /// <summary>
    /// The Ld2 server's mapping profile (515), as its message service maps the requests that reach
    /// it into the service's terms and prefills the responses.
    /// </summary>
    public class ServerMappingProfileTests
    {
        private static readonly IMapper Mapper = new MapperConfiguration(cfg => cfg.AddProfile<AutoMappingProfile>()).CreateMapper();

        [Fact]
        public void RequestIsMappedIntoTheServiceTermsAndItsResponsePrefilled()
        {
            var configuration = new Rpc.ItemDefinitionConfiguration { DataType = Rpc.ItemDataType.Sbyte, Address = new Rpc.ItemAddress { Major = 5, Minor = 7 }, ByteLength = 1 };

            var mapped = Mapper.Map<Handles.ItemDefinitionConfiguration>(configuration);

            Assert.Equal(Handles.ItemDataType.Sbyte, mapped.DataType);
            Assert.Equal(new Handles.ItemAddress(5, 7), mapped.Address);
            Assert.Equal(Rpc.ChannelStateType.Operational, Mapper.Map<Rpc.ChannelStateType>(Handles.ChannelStateType.Operational));
            Assert.Equal(42, Mapper.Map<Rpc.AdapterCommandResponse>(new Rpc.AdapterCommandRequest { Command = 42, Client = 3 }).Result);
        }

        /// <summary>Values travel as their kind: lists item by item, small integers come back as int, unknown kinds as "".</summary>
        [Fact]
        public void ValuesTravelAsTheirKind()
        {
            var list = Mapper.Map<Rpc.Value>(new short[] { 1, 2 });
            Assert.Equal(Rpc.Value.KindOneofCase.ListValue, list.KindCase);
            Assert.Equal(new object[] { 1, 2 }, (object[])Mapper.Map<object>(list));
            Assert.Equal(Rpc.Value.KindOneofCase.StringValue, Mapper.Map<Rpc.Value>("text").KindCase);
            Assert.Equal(new byte[] { 9 }, Mapper.Map<object>(Mapper.Map<Rpc.Value>(new byte[] { 9 })));
            Assert.Equal("", Mapper.Map<object>(Mapper.Map<Rpc.Value>(null)));
        }
    }
}
