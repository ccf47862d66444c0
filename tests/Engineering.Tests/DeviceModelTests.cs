/*
 * Checks three value types built from text or arguments. IODD octet strings become bytes in
 * reverse order, and parameter id strings become a code id, an index id or nothing. Connection
 * information is valid only with a connection type and compares equal only when all four values
 * match.
 */
using Iodd.Abstractions;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Xunit;

namespace Engineering.Tests
{
    public class DeviceModelTests
    {
        [Fact]
        public void IoddOctetStringIsReadWithTheLastOctetFirst()
        {
            // "0x01,0xA2" lists 0x01 and then 0xA2, and the bytes come back as 0xA2, 0x01; a
            // single octet is returned unchanged.
            Assert.Equal(new byte[] { 0xA2, 0x01 }, IoddVariableValueParsing.ParseOctetString("0x01,0xA2"));
            Assert.Equal(new byte[] { 0x1F }, IoddVariableValueParsing.ParseOctetString("0x1F"));
        }

        [Fact]
        public void ParameterIdTextGivesACodeOrAnIndexId()
        {
            var code = Assert.IsType<CodeId>(ParameterId.FromIdString("C6001:3"));
            // The id is normalized: code 6001 and subindex 3 are written back zero-padded as
            // "C06001:003".
            Assert.Equal("C06001:003", code.IdString);
            Assert.Equal(new CodeId(6001, 3), code);

            // The "0x" prefix makes an index id: 0x2244 is the index, and "010" reads as subindex
            // 10.
            var index = Assert.IsType<IndexId>(ParameterId.FromIdString("0x2244:010"));
            Assert.Equal(0x2244, index.Index);
            Assert.Equal(10, index.SubIndex);

            // An id text in any other form gives null rather than an exception.
            Assert.Null(ParameterId.FromIdString("P123"));
        }

        [Fact]
        public void ConnectionsDifferByTheirCredentials()
        {
            var connection = new ConnectionInformation("Drive 1", "Ethernet", "user", "a");
            Assert.True(connection.IsValid);
            Assert.Equal("Ethernet/Drive 1", connection.ToString());
            Assert.Equal(connection, new ConnectionInformation("Drive 1", "Ethernet", "user", "a"));
            Assert.NotEqual(connection, new ConnectionInformation("Drive 1", "Ethernet", "user", "b"));
            Assert.False(new ConnectionInformation("Drive 1", null).IsValid);
        }
    }
}
