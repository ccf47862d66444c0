/*
 * Exercises the parameter file manager service from the started environment: a GDC round trip from
 * writing to evaluation against a device, the refused formats, and FormatUtil's hex and value
 * texts. The round-trip test adds its ParameterManager setups between writing and reading, on the
 * mock that the whole environment shares. TryFile puts every file into one ParameterTests temp
 * folder by name.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;
using Lanrovel.Implementations.ParameterFileManager;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace Parameter.Tests
{
    public class ParameterFileTests
    {
        private static FileInfo TryFile(string name)
        {
            // One fixed folder, so the same names are reused across tests and runs.
            var folder = Path.Combine(Path.GetTempPath(), "ParameterTests");
            Directory.CreateDirectory(folder);
            return new FileInfo(Path.Combine(folder, name));
        }

        // The export and import job: the module's service writes the device's verified values into
        // a GDC file (codes as they are, indexes behind 65535), reads it back and sorts the entries
        // against the device: known downloadable parameters become values, unknown ids stay raw,
        // read-only parameters are left out of a download.
        [Fact]
        public void GdcFileIsWrittenReadBackAndSortedAgainstTheDevice()
        {
            ParameterEnvironment.Start();
            var manager = SystemManager.GetService<IParameterFileManager>();
            var device = ParameterEnvironment.CreateDevice();
            var code = ParameterEnvironment.Value(new CodeId(100, 0), 1500);
            var index = ParameterEnvironment.Value(new IndexId(0x2000, 1), new byte[] { 0xAB, 0x01 });
            var readOnly = ParameterEnvironment.Value(new CodeId(7, 2), 9, ParameterAttributes.AccessRead);
            // The unverified value is left out of the file, which is why IdCount is 3 for four
            // values.
            var unverified = ParameterEnvironment.Value(new CodeId(8, 0), 1, verified: false);
            var file = TryFile("set.gdc");

            manager.WriteParameterFile(manager.GetParameterSetWriter(ParameterSetFileFormat.Gdc), file, device, new[] { index, code, readOnly, unverified });

            var lines = File.ReadAllLines(file.FullName);
            Assert.Contains("IdCount=3", lines);
            // Index 0x2000 is 8192 and is written as 65535 + 8192 = 73727, with subindex 1 and its
            // bytes as AB01h. The codes 7 and 100 keep their numbers.
            Assert.Contains("Id0=73727;1;AB01h", lines);
            Assert.Contains("Id1=7;2;9", lines);
            Assert.Contains("Id2=100;0;1500", lines);

            // The parse double returns this instance, so Assert.Same below shows the valid value
            // came from Parse.
            var parsed = ParameterEnvironment.Value(new CodeId(100, 0), 1500);
            var parseResult = new Mock<IParseResult>();
            parseResult.Setup(r => r.Value).Returns(parsed);
            // Only the two code ids are known to the device; the index id gets no setup.
            ParameterEnvironment.ParameterManager.Setup(m => m.GetParameter(device, new CodeId(100, 0))).Returns(code.Parameter);
            ParameterEnvironment.ParameterManager.Setup(m => m.GetParameter(device, new CodeId(7, 2))).Returns(readOnly.Parameter);
            // Parse answers only for code 100 with the text "1500", the value as it was written to
            // the file.
            ParameterEnvironment.ParameterManager.Setup(m => m.Parse(code.Parameter, "1500", It.IsAny<IFormatProvider>())).Returns(parseResult.Object);

            var info = manager.ReadParameterFile(file);
            Assert.Equal(ParameterSetFileFormat.Gdc, info.ParameterSetFileFormat);
            Assert.Equal(3, info.ParameterValueCount);
            var set = manager.EvaluateParameterFile(info, device, true).ParameterSets.Single();

            Assert.Same(parsed, set.ValidParameterValues.Single());
            // Unknown values are keyed by their id and keep the file's raw text.
            Assert.Equal("AB01h", set.UnknownParameterValues[new IndexId(0x2000, 1)]);
            // Two of the three entries read from the file count as imported.
            Assert.Equal(2, set.AllImportedParameters.Count);
        }

        // The file formats that cannot be written, read or evaluated are refused or give nothing.
        [Fact]
        public void UnsupportedFormatsAreRefused()
        {
            ParameterEnvironment.Start();
            var manager = SystemManager.GetService<IParameterFileManager>();
            Assert.Throws<NotSupportedException>(() => manager.GetParameterSetWriter(ParameterSetFileFormat.Lda));
            // A .txt name is not read as a parameter file and an empty Csv stream gives nothing,
            // so both reads return null instead of throwing.
            Assert.Null(manager.ReadParameterFile(TryFile("set.txt")));
            Assert.Null(manager.ReadParameterFile(new MemoryStream(), ParameterSetFileFormat.Csv));
            Assert.Throws<ArgumentNullException>(() => manager.EvaluateParameterFile(null, ParameterEnvironment.CreateDevice(), false));
        }

        // The hex text of a device value: byte pairs reversed (an odd leading digit dropped), Bool as
        // 01/00, text as the hex codes of its characters.
        [Theory]
        [InlineData(ItemDataType.UInt32, "0x12345678", "78563412")]
        [InlineData(ItemDataType.UInt16, "0xABC", "BC")]
        [InlineData(ItemDataType.Bool, "True", "01")]
        [InlineData(ItemDataType.Bool, "1", "00")]
        [InlineData(ItemDataType.UTF8, "A1", "4131")]
        [InlineData(ItemDataType.OctetString, "0x1234", "1234")]
        public void HexadecimalValueFollowsTheDataType(ItemDataType type, string deviceText, string expected)
        {
            var parameter = new Mock<IParameter>();
            parameter.Setup(p => p.ItemDataType).Returns(type);
            var value = new Mock<IParameterValue>();
            value.Setup(v => v.Parameter).Returns(parameter.Object);
            // Only the hexadecimal device text and the item type are set up, so the result is
            // built from those two alone.
            value.Setup(v => v.GetFormattedDeviceValueText(NumberFormat.Hexadecimal)).Returns(deviceText);

            // Traced: UInt32 "0x12345678" splits into 12 34 56 78, and reversed that is 78563412.
            // UInt16 "0xABC" drops the odd A, leaving BC. Bool gives 01 only for "True", so "1"
            // gives 00. UTF8 "A1" gives 41 and 31, and OctetString keeps its order, 1234.
            Assert.Equal(expected, FormatUtil.ComputeHexadecimalValue(value.Object));
        }

        // Values in the file: floating values as their memory bytes, others with the option's decimals.
        [Fact]
        public void FloatingValuesAreWrittenAsBytesOrWithTheirDecimals()
        {
            var single = new Mock<IParameter>();
            single.Setup(p => p.ItemDataType).Returns(ItemDataType.Float32);
            var linear = new Mock<ILinearValue>();
            linear.Setup(l => l.AfterCommaDigits).Returns(3);
            var scaled = new Mock<IParameter>();
            scaled.Setup(p => p.ItemDataType).Returns(ItemDataType.Int32);
            scaled.Setup(p => p.Option).Returns(linear.Object);

            // 1.0f is 3F800000 in IEEE 754, and written low byte first that reads 0000803F inside
            // 0x…h.
            Assert.Equal("0x0000803Fh", FormatUtil.GetValue(Value(single.Object, 1.0f)));
            // The linear option's three digits after the comma turn 1.5 into 1.500, although the
            // parameter itself is Int32.
            Assert.Equal("1.500", FormatUtil.GetValue(Value(scaled.Object, 1.5)));
        }

        /// <summary>
        /// Unlike ParameterEnvironment.Value, this sets only Parameter and Value and leaves
        /// attributes, validity and verification at Moq defaults.
        /// </summary>
        private static IParameterValue Value(IParameter parameter, object value)
        {
            var parameterValue = new Mock<IParameterValue>();
            parameterValue.Setup(v => v.Parameter).Returns(parameter);
            parameterValue.Setup(v => v.Value).Returns(value);
            return parameterValue.Object;
        }
    }
}
