/*
 * Tests a converter that turns an application XML description into an LXD application description.
 * The first test zips the shared XML and converts the zip file. The others convert loaded
 * XmlDocuments directly, covering a subcode placeholder that merges with its later parameter and
 * the null result for unsupported or malformed input.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using DorsaVo;
using SelleVik;
using Xunit;

namespace SelleVik.Tests
{
    public class ApplicationXml2LxdConverterTests
    {
        /// <summary>
        /// Code 3001 appears only as a subcode entry. Code 3000 has two default values, AccessRead
        /// written as 'True' and AccessWrite as 'false'. The menu references 3000 and nests a
        /// second submenu.
        /// </summary>
        private const string ApplicationXml =
            "<Application ApplicationCodeType='PlcProject'>" +
            "<ApplicationTypeName ApplicationID='4711' ApplicationVersion='1.2'><Text>Winder</Text></ApplicationTypeName>" +
            "<PlcProjectCodeList>" +
            "<ParameterPLCExt CodeNumber='3001' Subcode='2' ParameterType='LinearValue'>" +
            "<ParameterName><Text>Speed limit</Text></ParameterName><DataType Type='INTEGER_16'/>" +
            "<DisplayFactor Gain='10'/><Limits LowLimit='0' HighLimit='100'/><Unit><Text>rpm</Text></Unit>" +
            "<Template Name='ReadParameter'/></ParameterPLCExt>" +
            "<Parameter CodeNumber='3000' ParameterType='SelectionList'>" +
            "<ParameterName><Text>Mode</Text></ParameterName><DataType Type='UNSIGNED_8'/>" +
            "<SelectList><Entry Value='0'><Text>Off</Text></Entry><Entry Value='1'><Text>On</Text></Entry></SelectList>" +
            "<DefaultValues><Value>1</Value><Value>0</Value></DefaultValues>" +
            "<Attributes AccessRead='True' AccessWrite='false' NoTransfer='true'/></Parameter>" +
            "</PlcProjectCodeList>" +
            "<CodeListMenu><SubMenu><Name RID='M1'><Text>Main</Text></Name><Parameter CodeNumber='3000' Subcode='0'/>" +
            "<SubMenu><Name RID='M2'><Text>Sub</Text></Name></SubMenu></SubMenu></CodeListMenu>" +
            "</Application>";

        [Fact]
        public void AppInfoZipBecomesApplicationDescription()
        {
            // A random folder under the temp path holds the zip, and the finally block deletes it
            // with everything inside.
            var directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            try
            {
                var zip = new FileInfo(Path.Combine(directory.FullName, "APPINFO.zip"));
                // Disposing the writer and then the archive writes the entry out to the zip file
                // before the converter opens it.
                using (var archive = ZipFile.Open(zip.FullName, ZipArchiveMode.Create))
                using (var writer = new StreamWriter(archive.CreateEntry("Application.xml").Open()))
                {
                    writer.Write(ApplicationXml);
                }

                LXD lxd = new ApplicationXml2LxdConverter().CreateApplicationDescriptionFromAppInfoZip(zip);

                Assert.Equal(zip.FullName, lxd.FileInfo.FullName);
                var codes = lxd.Application.CodeList;
                // The subcode came before its code: a placeholder code "C3001" holds it.
                var placeholder = codes.GetCode(3001);
                Assert.Equal("C3001", placeholder.NameElement.CDATA);
                var subCode = placeholder.SubCodeRecord.GetSingleRecordSubCode(2);
                // Localized IDs follow the pattern C, code, _S, subcode, _N: code 3001, subcode 2
                // gives C3001_S2_N.
                Assert.Equal("C3001_S2_N", ((LXDLocalizedElement)subCode.NameElement).RID);
                // INTEGER_16 gives a byte length of 2.
                Assert.Equal("2", subCode.DataType.ByteLength);
                // The Gain of 10 becomes the display factor's denominator, and the limits keep the
                // high limit 100 and get a step of 1.
                Assert.Equal("10", subCode.DisplayFactor.Denominator);
                Assert.Equal("100", subCode.Limits.HighLimit);
                Assert.Equal("1", subCode.Limits.Step);
                Assert.Equal("C3001_U", subCode.UnitElement.RID);
                // The subcode has no Attributes element in the XML and still ends up not writable.
                Assert.False(subCode.CodeAttributes.AccessWrite);

                var mode = codes.GetCode(3000);
                // Select texts get the ID C3000_V_ followed by the entry value, in entry order.
                Assert.Equal(new[] { "C3000_V_0", "C3000_V_1" }, mode.SelectList.SelectTexts.Select(text => text.RID));
                // Of the two DefaultValues, the first one, 1, becomes the default.
                Assert.Equal("1", mode.Default);
                Assert.Null(mode.Limits);
                // 'True' and 'false' are both read despite their different case, and
                // NoTransfer='true' becomes ExcludeFromDownload.
                Assert.True(mode.CodeAttributes.AccessRead);
                Assert.False(mode.CodeAttributes.AccessWrite);
                Assert.True(mode.CodeAttributes.ExcludeFromDownload);

                // There is exactly one top-level submenu, which lists code 3000 and holds one
                // nested submenu.
                var main = lxd.Application.Menu.SubMenus.Single();
                Assert.Equal(150, main.Index);
                Assert.Equal(3000, main.Codes.Single().Number);
                Assert.Equal(3, main.SubMenus.Single().Index);
            }
            finally
            {
                directory.Delete(true);
            }
        }

        [Fact]
        public void SubcodeBeforeItsParameterGoesIntoTheParametersOneCode()
        {
            // Here parameter 3000 follows its own subcode, so the placeholder made for the subcode
            // must merge with the real parameter.
            var doc = new XmlDocument();
            doc.LoadXml("<Application ApplicationCodeType='PlcProject'><ApplicationTypeName><Text>A</Text></ApplicationTypeName><PlcProjectCodeList>" +
                        "<ParameterPLCExt CodeNumber='3000' Subcode='1' ParameterType='LinearValue'><ParameterName><Text>Limit</Text></ParameterName>" +
                        "<DataType Type='INTEGER_16'/><Template Name='ReadParameter'/></ParameterPLCExt>" +
                        "<Parameter CodeNumber='3000' ParameterType='LinearValue'><ParameterName><Text>Speed</Text></ParameterName>" +
                        "<DataType Type='INTEGER_16'/><Template Name='ReadParameter'/></Parameter></PlcProjectCodeList></Application>");

            var codes = new ApplicationXml2LxdConverter().CreateApplicationDescription(doc, new FileInfo("APPINFO.zip")).Application.CodeList;

            // Exactly one code results: the real parameter's name, Speed, replaces the
            // placeholder's, and subcode 1 stays under it.
            var code = Assert.Single(codes.Codes);
            Assert.Equal("Speed", code.NameElement.CDATA);
            Assert.Equal("C3000_S1_N", ((LXDLocalizedElement)code.SubCodeRecord.GetSingleRecordSubCode(1).NameElement).RID);
        }

        /// <summary>
        /// The first case has an ApplicationCodeType other than PlcProject. The second has an
        /// AccessRead value, 'yes', that breaks the conversion.
        /// </summary>
        [Theory]
        [InlineData("<Application ApplicationCodeType='Other'/>")]
        [InlineData("<Application ApplicationCodeType='PlcProject'><ApplicationTypeName><Text>A</Text></ApplicationTypeName>" +
                    "<PlcProjectCodeList><Parameter CodeNumber='1'><ParameterName><Text>P</Text></ParameterName>" +
                    "<DataType Type='INTEGER_8'/><Attributes AccessRead='yes'/></Parameter></PlcProjectCodeList></Application>")]
        public void UnsupportedOrBrokenApplicationGivesNoDescription(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);

            // The converter reports both cases by returning null rather than by throwing.
            Assert.Null(new ApplicationXml2LxdConverter().CreateApplicationDescription(doc, new FileInfo("APPINFO.zip")));
        }
    }
}
