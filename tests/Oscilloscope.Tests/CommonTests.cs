/*
 * Checks the shared converter and tools: trigger edges get display labels, time base text converts
 * to and from nanoseconds, and a CRC-32 appended to a document is validated.
 */
using System;
using System.Globalization;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Oscilloscope2.Common;
using Xunit;

namespace Oscilloscope.Tests
{
    public class CommonTests
    {
        [Fact]
        public void TriggerConditionsAreLabelledFromTheResources()
        {
            Assert.Equal("Rising edge", Converter.ToString(TriggerEdge.Rising));
            Assert.Equal("Greater than value", Converter.ToString(TriggerEdge.GreaterThanValue));
        }

        [Fact]
        public void TimeBaseTextIsParsedAndShownInTheLargestWholeUnit()
        {
            Assert.True(Converter.TryParseToNanoseconds(CultureInfo.InvariantCulture, "2.5 ms", out long nanoSeconds));
            // 2.5 ms is 2.5 × 1,000,000 = 2,500,000 ns.
            Assert.Equal(2500000L, nanoSeconds);
            // Formatting 2,500,000 ns uses milliseconds rather than showing 2500 µs.
            Assert.Equal("2.5 ms", Converter.ToString(CultureInfo.InvariantCulture, 2500000UL));
            // Minutes are not an accepted unit, so the parse fails.
            Assert.False(Converter.TryParseToNanoseconds(CultureInfo.InvariantCulture, "2.5 min", out nanoSeconds));
        }

        [Fact]
        public void OscillogramDocumentChecksumIsValidated()
        {
            byte[] document = { 0x31, 0x32, 0x33, 0x34, 0x35, 0x36, 0x37, 0x38, 0x39, 0, 0, 0, 0 };
            // CRC-32 of "123456789" is 0xCBF43926, stored little-endian in the last four bytes.
            Array.Copy(BitConverter.GetBytes(0xCBF43926u), 0, document, 9, 4);
            // The whole array is passed in, with the checksum bytes included.
            Assert.True(Tools.ValidateCrc32(document));

            // Flipping the lowest bit of the first data byte means the stored checksum no longer
            // matches.
            document[0] ^= 1;
            Assert.False(Tools.ValidateCrc32(document));
        }
    }
}
