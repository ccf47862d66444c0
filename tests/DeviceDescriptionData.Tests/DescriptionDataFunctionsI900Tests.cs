/*
 * Tests that TidManager.EnrichLxdWithTids copies term IDs from a mapping file into an LXD read by
 * LXDReader, and writes the parameters left without a TID to a text file beside the mapping. The
 * mapping sits in a temporary directory unique to each run, which is deleted in finally even when
 * an assert fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using DescriptionDataFunctions.i900;
using DorsaVo;
using Xunit;

namespace DeviceDescriptionData.Tests
{
    public class DescriptionDataFunctionsI900Tests
    {
        private const string DeviceLxd =
            "<DorsaVo SchemaVersion=\"1.0\" Lang=\"en-US\"><Device>" +
            "<Identity><LanrovelSoftwareIdentification EncodedType=\"1910#E12345#0\" Version=\"01.00.00.00\"/></Identity>" +
            "<ErrorList><Error Number=\"5\" RID=\"Err_3.5\"/><Error Number=\"6\" RID=\"Err_3.6\"/></ErrorList>" +
            "<ObjectList><Object Index=\"2000\"/><Object Index=\"2001\"/></ObjectList>" +
            "</Device></DorsaVo>";

        /// <summary>
        /// The encoded type differs from the base only in the pre-type's first letter (A against
        /// E); it maps object 2000:0 and error code 5 of component 3.
        /// </summary>
        private const string TidMapping =
            "<TidMapping><LanrovelSoftwareidentification EncodedType=\"1910#A12345#0\" Version=\"1.0\"/>" +
            "<ParameterList><Parameter index=\"2000\" subIndex=\"0\"><Para><Termstore TID=\"111\"/></Para></Parameter></ParameterList>" +
            "<ErrorList><Error ErrorCode=\"0x0005\" Component_ID=\"0x3\"><Err><Termstore TID=\"222\"/></Err></Error></ErrorList>" +
            "</TidMapping>";

        /// <summary>
        /// The LXD merge enriches the base LXD with the TIDs of the mapping file found for its
        /// encoded type (the first letter of the pre-type does not count); what has no TID is listed
        /// beside the mapping file.
        /// </summary>
        [Fact]
        public void LxdIsEnrichedWithTheTidsOfItsMappingFile()
        {
            var directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "DeviceDescriptionData.Tests.Tid." + Guid.NewGuid().ToString("N")));
            try
            {
                File.WriteAllText(Path.Combine(directory.FullName, "mapping.xml"), TidMapping);
                LXD lxd;
                using (var reader = XmlReader.Create(new StringReader(DeviceLxd)))
                {
                    lxd = new LXDReader().Read(reader);
                }

                // Log messages are ignored.
                TidManager.EnrichLxdWithTids((text, args) => { }, lxd, directory.FullName);

                // Only the mapped object and error get TIDs; the second of each stays null.
                Assert.Equal(new[] { "111", null }, lxd.Device.ObjectList.Objects.Select(o => o.TID));
                Assert.Equal(new[] { "222", null }, lxd.Device.ErrorList.Errors.Select(e => e.TID));
                // The file is named from the base LXD's encoded type and version, and lists the
                // one object without a TID.
                Assert.Equal(new[] { "0x2001:000" }, File.ReadAllLines(Path.Combine(directory.FullName, "1910#E12345#0_01.00.00.00.ParametersWithMissingTids.txt")));
            }
            finally
            {
                // Recursive, so the mapping file and the written list go with the directory.
                directory.Delete(true);
            }
        }
    }
}
