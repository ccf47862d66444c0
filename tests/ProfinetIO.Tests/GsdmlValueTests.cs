/*
 * Checks how GSDMLValue encodes values written in GSDML notation, and how ValueEncoder decodes
 * them to show timestamps again. Encode asserts that TryEncode succeeds and returns its bytes,
 * with length 0 unless one is given. The Theory tests encode and then decode, and expect the
 * original text back.
 */
using System;
using _3S.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using Xunit;

namespace ProfinetIO.Tests
{
    /// <summary>279: parameter values written in GSDML notation (GSDMLValue), as the record data editor encodes them and shows them again.</summary>
    public class GsdmlValueTests
    {
        private static byte[] Encode(PNDataType type, string value, ushort length = 0)
        {
            byte[] bytes;
            Assert.True(new GSDMLValue(type).TryEncode(value, length, out bytes));
            return bytes;
        }

        [Fact]
        public void OctetListsWithABlankAfterEachCommaKeepEveryOctet()
        {
            // Blanks after the commas do not drop octets, and 0x1 gives the single byte 0x01.
            Assert.Equal(new byte[] { 0x52, 0x33, 0x01 }, Encode(PNDataType.OctetString, "0x52, 0x33, 0x1", 3));
            byte[] qualified = Encode(PNDataType.OctetString_S, "0x1FBBBBBBBB, 0x20BBBBBBBB");
            Assert.Equal(new byte[] { 0x1F, 0x20 }, new[] { qualified[0], qualified[1] });
        }

        [Fact]
        public void NegativeValuesBelowOneKeepTheirSign()
        {
            // 0xFFFFEC78 is -5000 as a 32-bit two's complement value, that is -0.5 times 10000. E2
            // keeps the sign in the top bit, 0x8000, with 0x40 below it.
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xEC, 0x78 }, Encode(PNDataType.C4, "-0.5"));
            Assert.Equal(new byte[] { 0x80, 0x40 }, Encode(PNDataType.E2, "-0.5"));
            // 0.5 s is 500000000 ns, stored negative as eight big-endian bytes.
            Assert.Equal(BigEndian(-500000000L), Encode(PNDataType.TimeStampDifferenceShort, "-0.5"));
        }

        private static byte[] BigEndian(long value)
        {
            // BitConverter uses the machine's byte order, so the bytes are reversed on
            // little-endian machines.
            byte[] bytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            return bytes;
        }

        [Theory]
        [InlineData("G4294967301.000005")]
        [InlineData("L7.0")]
        public void TimeStampsShowAsWritten(string value)
        {
            Assert.Equal(value, ValueEncoder.DecodeTimeStamp(Encode(PNDataType.TimeStamp, value)).FormatTimestamp());
        }

        [Theory]
        [InlineData("-0.5")]
        [InlineData("4294967296.000001")]
        public void TimeStampDifferencesShowAsWritten(string value)
        {
            Assert.Equal(value, ValueEncoder.DecodeTimeStamp(Encode(PNDataType.TimeStampDifference, value)).FormatTimestampDifference());
        }
    }
}
