/*
 * Checks the manufacturer lookup built from a manufacturer ID table XML file. The table is written
 * to a temp file and loaded by ManufacturerIDData. ManufacturerID then looks up makers by the
 * vendor ID that an I&M0 record holds in two bytes. A vendor not in the table still gets a
 * description with its ID and an empty name.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.IM;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using Xunit;

namespace ProfinetIO.Tests
{
    /// <summary>279: the manufacturer table the scan menu and the I&amp;M form show a device's maker from.</summary>
    public class ManufacturerTableTests
    {
        /// <summary>
        /// A name made of two Text parts is joined with a space, as the 'Small Devices Ltd' check
        /// below shows.
        /// </summary>
        private const string Table =
            "<Man_ID_Table>" +
            "<Manufacturer ID=\"42\"><ManufacturerInfo>" +
            "<ManufacturerName><Text>Small Devices</Text><Text>Ltd</Text></ManufacturerName>" +
            "<ManufacturerAddress><Text>1 Test Road</Text></ManufacturerAddress>" +
            "<ManufacturerURL>http://example.invalid</ManufacturerURL>" +
            "</ManufacturerInfo></Manufacturer>" +
            "<Manufacturer ID=\"300\"><ManufacturerInfo><ManufacturerName><Text>Other</Text></ManufacturerName></ManufacturerInfo></Manufacturer>" +
            "</Man_ID_Table>";

        [Fact]
        public void AnIM0RecordsVendorIdNamesItsMakerAndAnUnknownVendorOnlyItsId()
        {
            // A unique temp path, deleted in finally even when an assertion fails.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllText(path, Table);
            try
            {
                var data = new ManufacturerIDData { FilePath = path };
                var lookup = new ManufacturerID(data.GetManIDTable());

                // 300 = 0x012C: the high byte is the first of the record's two vendor ID bytes.
                ManufacturerDesc other = lookup.GetDesc(new IM0 { VendorIDHigh = 0x01, VendorIDLow = 0x2C });
                Assert.Equal(300, other.VendorID);
                Assert.Equal("Other", other.Name);

                ManufacturerDesc known = lookup.GetDesc(new IM0 { VendorIDHigh = 0, VendorIDLow = 42 });
                Assert.Equal("Small Devices Ltd", known.Name);
                Assert.Equal("1 Test Road", known.Address);
                // FindManufacturer returns the table entry itself, with its name parts not joined.
                Assert.Equal("Small Devices", lookup.FindManufacturer(42).ManufacturerInfo.ManufacturerName[0].Text[0]);

                ManufacturerDesc unknown = lookup.GetDesc(new IM0 { VendorIDHigh = 0x12, VendorIDLow = 0x34 });
                // 0x12 and 0x34 combine, high byte first, into 0x1234.
                Assert.Equal(0x1234, unknown.VendorID);
                Assert.Equal(string.Empty, unknown.Name);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void WithoutTheTableFileThereIsNoTable()
        {
            var data = new ManufacturerIDData { FilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml") };
            // A path to a file that does not exist gives no table.
            Assert.Null(data.GetManIDTable());
        }
    }
}
