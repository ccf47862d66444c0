/*
 * Checks value rules of the driver contracts: when two parameters are equal, which GCI
 * capabilities count as block support, and how an offline frame result reports itself.
 */
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;
using Xunit;

namespace Ld2.Tests
{
    public class DriverContractsTests
    {
        [Fact]
        public void ParametersMatchByAddressAndTypeNotLength()
        {
            var a = new DrvParameter(0x2000, 3, SoltanoDataType.I4, 4);
            var b = new DrvParameter(0x2000, 3, SoltanoDataType.I4, 8);
            // These share index 0x2000, subindex 3 and type I4 but have lengths 4 and 8; they are
            // equal and hash alike, so length plays no part.
            Assert.True(a == b);
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            Assert.NotEqual(a, new DrvParameter(0x2000, 4, SoltanoDataType.I4));
        }

        [Fact]
        public void BlockReadNeedsBothServiceAndBlockSize()
        {
            var info = new GciInfoContainer { MaxReadItemsPerBlock = 10, MaxWriteItemsPerBlock = 1, SegmentSize = 256 };
            // Block sizes and the segment size alone make the container initialized, yet read
            // blocks stay unsupported until the service bit is set.
            Assert.True(info.IsInitialized);
            Assert.False(info.IsReadBlockSupported);

            info.SupportedServices = info.SupportedServices.Set(GciServiceId.ParameterReadBlock, GciServiceId.ParameterWriteBlock);
            Assert.True(info.IsReadBlockSupported);
            // ParameterWriteBlock is set, but with MaxWriteItemsPerBlock at 1 write blocks still
            // count as unsupported.
            Assert.False(info.IsWriteBlockSupported);
            Assert.False(info.SupportedServices.Reset(GciServiceId.ParameterReadBlock).HasAny(GciServiceId.ParameterReadBlock));
        }

        [Fact]
        public void AnOfflineFrameIsNotOkThroughItsBaseResult()
        {
            WriteFrameResult sent = new FrameResult(null, false, true);
            Assert.True(sent.IsOffline);
            Assert.False(sent.IsOk);
        }
    }
}
