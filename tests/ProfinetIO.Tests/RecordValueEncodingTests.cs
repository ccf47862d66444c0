/*
 * Calls the value encoders and formatters directly on fixed inputs and compares the exact bytes or
 * text they return.
 */
using System;
using System.Globalization;
using System.Threading;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using PELTELOR.ElreVia.ProfinetIO.Util;
using Xunit;

namespace ProfinetIO.Tests
{
    /// <summary>279: record values and names as the record data editor and the scan encode and decode them.</summary>
    public class RecordValueEncodingTests
    {
        [Fact]
        public void TextsLongerThanTheFieldAreCutToItsMaximumCount()
        {
            // A 6-byte STRING holds a max-length byte and a current-length byte, leaving room for
            // 4 characters; an 8-byte WSTRING holds two 16-bit counts, high byte first, then 2
            // characters of 2 bytes each.
            Assert.Equal(new byte[] { 4, 4, (byte)'a', (byte)'b', (byte)'c', (byte)'d' }, ValueEncoder.Encode61131_STRING("abcdef", 6));
            Assert.Equal(new byte[] { 0, 2, 0, 4, 0, (byte)'a', 0, (byte)'b' }, ValueEncoder.Encode61131_WSTRING("abc", 8));
        }

        [Fact]
        public void ANegativeNetworkTimeDifferenceKeepsAPositiveFraction()
        {
            // -1.5 s: seconds -2 and half a second of fraction.
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFE, 0x80, 0x00, 0x00, 0x00 }, ValueEncoder.EncodeNetworkTimeDifference(TimeSpan.FromSeconds(-1.5)));
        }

        [Fact]
        public void ABigEndianUInt64IsReadInNetworkOrder()
        {
            var data = new ByteData(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, TargetByteOrder.BigEndian);
            Assert.Equal(0x0102030405060708UL, data.ReadUInt64());
        }

        [Fact]
        public void AnIECArrayOfFloatingValuesUsesADecimalPointInAnyCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // de-DE writes a comma as the decimal separator; the finally block puts back the
                // thread's culture for later code on this thread.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal("[1.5,2]", FormatUtil.CreateIECArray(new[] { 1.5, 2.0 }));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AnInternationalStationNameEndingInHexDigitsDecodesToItself()
        {
            // The name ends in hex digits after a hyphen and must still come back unchanged.
            Assert.Equal("gerät-beef", FormatUtil.EncodeStationname("gerät-beef").DecodeStationname());
        }
    }
}
