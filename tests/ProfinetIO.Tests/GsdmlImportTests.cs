/*
 * Imports the SmallDevice.xml test file through converter components that the component manager
 * creates by GUID, and checks the device description XML they write. CreateConverter loads the two
 * assemblies holding the components and then creates the converter from its factory. The converter
 * imports the file, counts its descriptions and writes one by index to a stream. The template test
 * does the same loading, then uses a template component whose ID and version are set after import
 * and before writing. Output is queried through an XmlNamespaceManager because every element sits
 * in the description namespace.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace ProfinetIO.Tests
{
    /// <summary>279: a GSDML file imported by the converter the component manager creates, as the device repository does.</summary>
    public class GsdmlImportTests
    {
        private static readonly Guid ConverterFactoryGuid = new Guid("{6066AEF4-F19A-41ac-A249-721BDAE32D40}");

        private static IDeviceDescriptionConverter CreateConverter()
        {
            // Both assemblies are loaded before the manager is asked for the GUID, so their types
            // are in the process.
            Assembly.Load("PELTELOR.ElreVia.ProfinetIO");
            Assembly.Load("PELTELOR.ElreVia.DeviceRepository");
            var factory = (IDeviceDescriptionConverterFactory)ComponentManager.Singleton.CreateInstance(ConverterFactoryGuid);
            return factory.Create();
        }

        private static Stream OpenSmallDevice()
        {
            return File.OpenRead(Path.Combine(Path.GetDirectoryName(typeof(GsdmlImportTests).Assembly.Location), "Data", "SmallDevice.xml"));
        }

        [Fact]
        public void SmallGsdmlFileIsReadIntoADeviceDescriptionOfItsAccessPoint()
        {
            IDeviceDescriptionConverter converter = CreateConverter();
            using (Stream file = OpenSmallDevice())
            {
                // The name follows GSDML file naming; the last test shows that a plain name is
                // refused.
                Assert.True(converter.Import(file, "GSDML-V2.35-Maker-SmallDevice-20260101.xml"));
            }
            Assert.Equal(1, converter.DeviceDescriptionCount);

            var output = new MemoryStream();
            // Index 0 is the only description, written as UTF-8 XML into the stream.
            converter.GetDeviceDescription(0, output);

            var description = new XmlDocument();
            description.LoadXml(System.Text.Encoding.UTF8.GetString(output.ToArray()));
            var ns = new XmlNamespaceManager(description.NameTable);
            ns.AddNamespace("d", "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd");
            Assert.Equal("81", description.SelectSingleNode("/d:DeviceDescription/d:Device/d:DeviceIdentification/d:Type", ns).InnerText);
            // The ID puts 002A-0101 after GSDML- in the file name and drops .xml. StartsWith
            // allows more text after it.
            Assert.StartsWith("GSDML-002A-0101-V2.35-Maker-SmallDevice-20260101", description.SelectSingleNode("//d:DeviceIdentification/d:Id", ns).InnerText);
            Assert.Equal("Small device", description.SelectSingleNode("//d:DeviceInfo/d:Name", ns).InnerText);
            Assert.Equal("Small maker", description.SelectSingleNode("//d:DeviceInfo/d:Vendor", ns).InnerText);
            // The device connector of a PROFINET IO device, its slave parameters as the configuration reads them.
            XmlNode connector = description.SelectSingleNode("//d:Connector[@interface='Common.PNIO2' and @role='child']", ns);
            Assert.NotNull(connector);
            Assert.NotEmpty(connector.SelectNodes(".//d:Parameter", ns).Cast<XmlNode>());
        }

        [Fact]
        public void DeviceTemplateTakesTheIdentificationAndTheDeviceConnectorOfTheGsdmlFile()
        {
            // Called only for its assembly loading; the converter it returns is not used.
            CreateConverter();
            var template = (PELTELOR.ElreVia.ProfinetIO.ImportDevice.ProfinetDeviceDevdescTemplate)ComponentManager.Singleton.CreateInstance(new Guid("{476A1A44-3641-4A80-99B0-6B3DBEE76658}"));
            using (Stream file = OpenSmallDevice())
            {
                Assert.True(template.Import(file, "GSDML-V2.35-Maker-SmallDevice-20260101.xml"));
            }
            // These are set after Import and before GetDeviceDescription. The written Id checked
            // below equals this value, not one built from the file name.
            template.DevdescID = "0000 002A 0101";
            template.DevdescVersion = "1.0.0.0";

            var output = new MemoryStream();
            template.GetDeviceDescription(0, output);

            var description = new XmlDocument();
            // The template's text can begin with a byte order mark, which is trimmed before
            // LoadXml.
            description.LoadXml(System.Text.Encoding.UTF8.GetString(output.ToArray()).TrimStart('\uFEFF'));
            var ns = new XmlNamespaceManager(description.NameTable);
            ns.AddNamespace("d", "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd");
            Assert.Equal("0000 002A 0101", description.SelectSingleNode("//d:DeviceIdentification/d:Id", ns).InnerText);
            Assert.Equal("Small device", description.SelectSingleNode("//d:DeviceInfo/d:Name", ns).InnerText);
            XmlNode deviceConnector = description.SelectSingleNode("//d:Connector[@connectorId='1']", ns);
            Assert.Equal("PN-Device.0x002A_0x0101", deviceConnector.Attributes["interface"].Value);
            string[] identification = deviceConnector.SelectNodes("d:HostParameterSet/d:Parameter[1]/d:Default/d:Element", ns).Cast<XmlNode>().Select(e => e.InnerText).ToArray();
            // The first host parameter's elements begin with the two quoted names and the vendor
            // and device IDs as 16# literals; Take(4) ignores any later elements.
            Assert.Equal(new[] { "'Small IO'", "'Small IO'", "16#002A", "16#0101" }, identification.Take(4));
            Assert.True(deviceConnector.SelectNodes("d:HostParameterSet/d:Parameter", ns).Count > 1);
        }

        [Fact]
        public void FileNotNamedAsAGsdmlFileIsRefused()
        {
            IDeviceDescriptionConverter converter = CreateConverter();
            using (Stream file = OpenSmallDevice())
            {
                // The content is the same, but a name not in GSDML form makes Import return false
                // and add nothing.
                Assert.False(converter.Import(file, "SmallDevice.xml"));
            }
            Assert.Equal(0, converter.DeviceDescriptionCount);
        }
    }
}
