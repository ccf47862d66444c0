/*
 * Reads LXD XML with LXDReader, writes it back with LXDWriter and reads the result again.
 * ApplicationLxd holds array code 12 with two subcodes, simple code 3 with default 42 and one IEC
 * variable; the LDP and LPK tests use it as package content. Further tests cover the parameter set
 * definition, the encoder's movement kind, hex value parsing and namespace-prefixed elements.
 */
using System.IO;
using System.Linq;
using System.Xml;
using DorsaVo;
using Xunit;

namespace Lxd.Tests
{
    public class LxdDocumentTests
    {
        /// <summary>
        /// Code 12 comes before code 3, so the sorting on write is visible; "42" is the value
        /// LdpTests replaces to change the content.
        /// </summary>
        internal const string ApplicationLxd =
            "<DorsaVo SchemaVersion=\"1.0\" Lang=\"en-US\"><Application>" +
            "<CodeList><Code Number=\"12\"><SubCodeArray Count=\"2\"><SubCode Number=\"1\" DefaultValue=\"5\"/><SubCode Number=\"2\" DefaultValue=\"7\"/></SubCodeArray></Code>" +
            "<Code Number=\"3\"><Default Value=\"42\"/></Code></CodeList>" +
            "<VariableList><IEC1131Variable Name=\"x\" DataType=\"INT\"/></VariableList>" +
            "</Application></DorsaVo>";

        /// <summary>
        /// The reader wraps the string and is disposed once the document has been read.
        /// </summary>
        private static LXD Read(string xml)
        {
            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                return new LXDReader().Read(reader);
            }
        }

        [Fact]
        public void ApplicationCodesAndVariablesAreReadAndWrittenBack()
        {
            LXD lxd = Read(ApplicationLxd);

            LXDCode arrayCode = lxd.Application.CodeList.GetCode(12);
            Assert.True(arrayCode.IsArrayCode);
            // For an array code the index selects the subcode: subcode 2 gives "7". For a simple
            // code index 0 gives the Default value "42".
            Assert.Equal("7", LXDServiceProvider.GetDefaultValue(arrayCode, 2));
            LXDCode simpleCode = lxd.Application.CodeList.GetCode(3);
            Assert.True(simpleCode.IsSimpleCode);
            Assert.Equal("42", LXDServiceProvider.GetDefaultValue(simpleCode, 0));
            Assert.IsType<LXDIEC1131Variable>(lxd.Application.VariableList.GetChild(0));

            var text = new StringWriter();
            // Disposing the XmlWriter flushes its buffer, so the text is complete before it is
            // read back.
            using (var writer = XmlWriter.Create(text))
            {
                new LXDWriter().Write(lxd, writer);
            }
            LXD written = Read(text.ToString());

            // Codes are written sorted by number.
            Assert.Equal(new[] { 3, 12 }, written.Application.CodeList.Codes.Select(c => c.Number));
            // Subcode 1 keeps its default "5" through the write.
            Assert.Equal("5", written.Application.CodeList.GetCode(12).GetArraySubCode(1).DefaultValue);
            Assert.Equal("x", ((LXDIEC1131Variable)written.Application.VariableList.GetChild(0)).Name);
        }

        /// <summary>
        /// The same round trip as in the first test: write to a string, then read it again.
        /// </summary>
        private static LXD WriteAndRead(LXD lxd)
        {
            var text = new StringWriter();
            using (var writer = XmlWriter.Create(text))
            {
                new LXDWriter().Write(lxd, writer);
            }
            return Read(text.ToString());
        }

        [Fact]
        public void ParameterSetDefinitionOfACodeListIsWrittenBack()
        {
            LXD lxd = Read("<DorsaVo SchemaVersion=\"1.0\" Lang=\"en-US\"><Application><CodeList>" +
                "<Code Number=\"3\"><Default Value=\"42\"/></Code>" +
                "<ParameterSetDefinition><ParameterSet ParSetId=\"1\" MinCodeNumber=\"0\" MaxCodeNumber=\"100\"/></ParameterSetDefinition>" +
                "</CodeList></Application></DorsaVo>");

            LXDParameterSetDefinition written = WriteAndRead(lxd).Application.CodeList.ParameterSetDefinition;

            Assert.NotNull(written);
            // The single ParameterSet in the input must come back as exactly one.
            Assert.Single(written.ParameterSets);
        }

        [Fact]
        public void EncoderMovementCanBeChanged()
        {
            var encoder = new LXDEncoder(null);

            // Set twice so that the final value results from changing an existing movement, not
            // from the initial one.
            encoder.Movement = LXDEncoder.KindOfMovement.Rotative;
            encoder.Movement = LXDEncoder.KindOfMovement.Linear;

            Assert.Equal(LXDEncoder.KindOfMovement.Linear, encoder.Movement);
        }

        [Fact]
        public void HexadecimalValuesAreParsedForNumericTypesOnly()
        {
            // "0x1F" is hex 31: parsed as 31 for int and 31.0 for double, but kept as the literal
            // text for string.
            Assert.Equal(31, LXDServiceProvider.ParseValueString(typeof(int), "0x1F"));
            Assert.Equal(31.0, LXDServiceProvider.ParseValueString(typeof(double), "0x1F"));
            Assert.Equal("0x1F", LXDServiceProvider.ParseValueString(typeof(string), "0x1F"));
        }

        [Fact]
        public void PrefixedElementsAreReadUnderTheirLocalName()
        {
            // The prefix d is bound to urn:d, so CodeList is read from a namespace other than that
            // of its parent.
            LXD lxd = Read("<DorsaVo SchemaVersion=\"1.0\" Lang=\"en-US\" xmlns:d=\"urn:d\"><Application>" +
                "<d:CodeList><Code Number=\"3\"><Default Value=\"42\"/></Code></d:CodeList></Application></DorsaVo>");

            // ElementName holds the local name without the prefix, and the code inside can still
            // be found after a write and read.
            Assert.Equal("CodeList", lxd.Application.CodeList.ElementName);
            Assert.Equal(3, WriteAndRead(lxd).Application.CodeList.GetCode(3).Number);
        }
    }
}
