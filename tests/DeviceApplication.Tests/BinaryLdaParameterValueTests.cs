/*
 * Tests that BinaryLdaParameterValue writes parameter values into an LDA parameter-value list and
 * reads them back unchanged. Each test builds a fresh list through CreateList and calls Create
 * with a ParameterValue, a value type and an address type. It then takes the entry Create
 * appended, from CodeValues for code addresses or ObjectValues for index addresses, and passes it
 * to Read together with a value type. The cases cover the hex text layout, leaving out a value
 * type equal to the list default, keeping null and empty apart, bool and DateTime, and the
 * exceptions raised for unsupported or corrupt input.
 */
using System;
using System.Linq;
using ElviLia.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Xunit;

namespace DeviceApplication.Tests
{
    public class BinaryLdaParameterValueTests
    {
        /// <summary>
        /// The list is created as a child of a new LDAXml root, and defaultValueType becomes its
        /// DefaultValueType; tests later pass that default to Read through GetDefaultValueType.
        /// </summary>
        private static LDAParameterValues CreateList(string defaultValueType)
        {
            var ldaXml = LDAXml.Create();
            var values = ldaXml.CreateChild<LDAParameterValues>();
            values.DefaultValueType = defaultValueType;
            return values;
        }

        [Fact]
        public void CodeValueIsWrittenAsBitConverterHexAndReadBack()
        {
            var values = CreateList("Engineering");

            // "Device" differs from the list default "Engineering", so the entry keeps its own
            // ValueType, as asserted below.
            BinaryLdaParameterValue.Create(values, new ParameterValue(5032, 2, (ushort)0x1234, typeof(ushort)),
                LDAParameterValueBase.ParameterValueType.Device, AddressType.Code);

            var entry = values.CodeValues.Single();
            Assert.Equal(LDAParameterValueBase.DataTypeUInt16, entry.DataType);
            // The text is the BitConverter bytes of 0x1234 in hex; little-endian hosts put the low
            // byte 0x34 first and get "3412", big-endian hosts get "1234".
            Assert.Equal(BitConverter.IsLittleEndian ? "3412" : "1234", entry.Text);
            Assert.Equal("Device", entry.ValueType);

            // Read recovers the value, the address 5032 and the sub-address 2, and maps the stored
            // "Device" value type to ParameterValueTarget.Device.
            var read = BinaryLdaParameterValue.Read(entry, values.GetDefaultValueType());
            Assert.Equal((ushort)0x1234, read.Value);
            Assert.Equal(5032, read.Address);
            Assert.Equal(2, read.SubAddress);
            Assert.Equal(ParameterValueTarget.Device, read.Target);
        }

        [Fact]
        public void ValueTypeMatchingTheListDefaultIsLeftOutAndTheDefaultDecidesTheTarget()
        {
            var values = CreateList("Engineering");

            // Engineering equals the list default, so Create leaves ValueType empty; Index
            // addressing puts the entry in ObjectValues rather than CodeValues.
            BinaryLdaParameterValue.Create(values, new ParameterValue(0x6040, 0, -2, typeof(int)),
                LDAParameterValueBase.ParameterValueType.Engineering, AddressType.Index);

            var entry = values.ObjectValues.Single();
            Assert.True(string.IsNullOrEmpty(entry.ValueType));
            // With the entry's ValueType empty, the target comes from the default passed in, here
            // Engineering.
            var read = BinaryLdaParameterValue.Read(entry, values.GetDefaultValueType());
            Assert.Equal(-2, read.Value);
            Assert.Equal(0x6040, read.Address);
            Assert.Equal(ParameterValueTarget.Engineering, read.Target);
        }

        [Fact]
        public void NullAndEmptyStringsAndArraysStayApart()
        {
            var values = CreateList("Engineering");
            var type = LDAParameterValueBase.ParameterValueType.Engineering;
            // Codes 1 to 4 hold a null string, an empty string, a null array and a two-byte array,
            // so each case can be found by its address.
            BinaryLdaParameterValue.Create(values, new ParameterValue(1, 0, null, typeof(string)), type, AddressType.Code);
            BinaryLdaParameterValue.Create(values, new ParameterValue(2, 0, string.Empty, typeof(string)), type, AddressType.Code);
            BinaryLdaParameterValue.Create(values, new ParameterValue(3, 0, null, typeof(byte[])), type, AddressType.Code);
            BinaryLdaParameterValue.Create(values, new ParameterValue(4, 0, new byte[] { 0xAB, 0x01 }, typeof(byte[])), type, AddressType.Code);

            // Sorting by Address makes read[i] the entry written at code i+1, whatever order
            // CodeValues keeps.
            var read = values.CodeValues.Select(v => BinaryLdaParameterValue.Read(v, type)).OrderBy(v => v.Address).ToList();
            Assert.Null(read[0].Value);
            Assert.Equal(string.Empty, read[1].Value);
            Assert.Null(read[2].Value);
            Assert.Equal(new byte[] { 0xAB, 0x01 }, read[3].Value);
        }

        [Fact]
        public void BooleanAndDateTimeRoundTrip()
        {
            var values = CreateList("Device");
            var type = LDAParameterValueBase.ParameterValueType.Device;
            var time = new DateTime(2020, 5, 17, 8, 30, 0, DateTimeKind.Utc);
            BinaryLdaParameterValue.Create(values, new ParameterValue(1, 0, true, typeof(bool)), type, AddressType.Code);
            BinaryLdaParameterValue.Create(values, new ParameterValue(2, 0, time, typeof(DateTime)), type, AddressType.Code);

            var entries = values.CodeValues.OrderBy(v => v.Code).ToList();
            // A true bool is stored as the text "1".
            Assert.Equal("1", entries[0].Text);
            Assert.Equal(true, BinaryLdaParameterValue.Read(entries[0], type).Value);
            // The input time is UTC, and the value Read returns is converted with ToUniversalTime
            // before the comparison.
            Assert.Equal(time, ((DateTime)BinaryLdaParameterValue.Read(entries[1], type).Value).ToUniversalTime());
        }

        [Fact]
        public void UnknownValueTypesAndCorruptTextAreRefused()
        {
            var values = CreateList("Engineering");
            var type = LDAParameterValueBase.ParameterValueType.Engineering;
            // A decimal value is refused with ApplicationException, and an AddressType cast from 7
            // is refused with ArgumentException.
            Assert.Throws<ApplicationException>(() => BinaryLdaParameterValue.Create(values, new ParameterValue(1, 0, 1.5m, typeof(decimal)), type, AddressType.Code));
            Assert.Throws<ArgumentException>(() => BinaryLdaParameterValue.Create(values, new ParameterValue(1, 0, 1, typeof(int)), type, (AddressType)7));

            BinaryLdaParameterValue.Create(values, new ParameterValue(2, 0, 7, typeof(int)), type, AddressType.Code);
            var entry = values.CodeValues.Single(v => v.Code == 2);
            // Three hex digits cannot make up the four bytes of the int written at code 2, so Read
            // throws ApplicationException.
            entry.Text = "123";
            Assert.Throws<ApplicationException>(() => BinaryLdaParameterValue.Read(entry, type));
        }
    }
}
