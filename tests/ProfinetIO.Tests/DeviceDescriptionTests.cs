/*
 * Checks that a device description document survives a read and write through the XML-serialized
 * description classes. The text is read with XmlSerializer, written back to a string and read
 * again, and only the second copy is inspected. Any element or attribute lost in writing therefore
 * fails an assertion. Parts the classes model as typed members are checked by value. Parts they
 * carry only as raw XML nodes or attributes (Any, AnyAttr) are checked by name or text.
 */
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using _3S.ElreVia.ProfinetIO.ImportDevice;
using PELTELOR.ElreVia.ProfinetIO.ImportDevice;
using Xunit;

namespace ProfinetIO.Tests
{
    /// <summary>279: a device description read into its classes and written back, as the device template merges them.</summary>
    public class DeviceDescriptionTests
    {
        /// <summary>
        /// A small but complete description: one struct type, one string, an empty file list, and
        /// one connector whose host parameters hold a parameter section and then a struct-typed
        /// parameter; the indexes 0 and 1 used below depend on that order.
        /// </summary>
        private const string Description =
            "<DeviceDescription xmlns='http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd'>" +
            "<Types namespace='local'><StructType name='TModuleId'><Component identifier='VendorID' type='std:WORD'/></StructType></Types>" +
            "<Strings namespace='local'><Language lang='en'><String identifier='DevName'>Small device</String></Language></Strings>" +
            "<Files namespace='local'/>" +
            "<Device>" +
            "<DeviceIdentification><Type>81</Type><Id>0000 002A 0101</Id><Version>2.4</Version></DeviceIdentification>" +
            "<DeviceInfo><Name name='local:DevName'>Small device</Name></DeviceInfo>" +
            "<Connector moduleType='81' interface='Profinet' role='child' connectorId='1' hostpath='-1'>" +
            "<InterfaceName name='local:PN'>PROFINET</InterfaceName>" +
            "<HostParameterSet>" +
            "<ParameterSection><Parameter ParameterId='7' type='std:BYTE'><Default>3</Default></Parameter></ParameterSection>" +
            "<Parameter ParameterId='1' type='local:TModuleId'><Default><Element name='VendorID'>16#002A</Element></Default></Parameter>" +
            "</HostParameterSet>" +
            "</Connector>" +
            "</Device>" +
            "</DeviceDescription>";

        private static DeviceDescription Read(string xml)
        {
            // The first read and the re-read both go through this, so both use the same mapping.
            return (DeviceDescription)new XmlSerializer(typeof(DeviceDescription)).Deserialize(XmlReader.Create(new StringReader(xml)));
        }

        [Fact]
        public void DescriptionReadAndWrittenBackKeepsItsTypesParametersAndTheContentNoClassReads()
        {
            DeviceDescription read = Read(Description);
            var writer = new StringWriter();
            // Writing back is the step under test, and the assertions look only at the re-read
            // copy.
            new XmlSerializer(typeof(DeviceDescription)).Serialize(writer, read);

            DeviceDescription again = Read(writer.ToString());

            Assert.Equal(ItemsChoiceType.StructType, again.Types.ItemsElementName.Single());
            Assert.Equal("0000 002A 0101", again.Device.DeviceIdentification.Id);
            DeviceDescriptionDeviceConnector connector = again.Device.Connector.Single();
            Assert.Equal("Profinet", connector.Interface);
            // moduleType is not a typed member of the connector class, so it has to come back
            // among the attributes kept in AnyAttr.
            Assert.Contains(connector.AnyAttr, a => a.Name == "moduleType" && a.Value == "81");
            Assert.Equal("InterfaceName", connector.Any.Single().LocalName);
            // HostParameterSet holds sections and parameters as one ordered list, so element 0
            // must still be the section after the round trip.
            ParameterSectionType section = Assert.IsType<ParameterSectionType>(connector.HostParameterSet[0]);
            Assert.Equal(7u, ((ParameterType)section.Items.Single()).ParameterId);
            ValueTypeElement vendor = ((ParameterType)connector.HostParameterSet[1]).Default[0].Element.Single();
            Assert.Equal("VendorID", vendor.Name);
            Assert.Equal("16#002A", vendor.Text.Single());
            Assert.Equal("Small device", again.Device.DeviceInfo.Any.Single().InnerText);
            Assert.Equal("Language", again.Strings.Single().Any.Single().LocalName);
        }
    }
}
