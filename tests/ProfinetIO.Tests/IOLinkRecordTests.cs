/*
 * Checks reading the IO-Link master's port configuration and port status records, and writing an
 * adjusted port configuration back. Records are decoded from raw bytes, and a record too short to
 * hold its fields reads as null.
 */
using PELTELOR.ElreVia.ProfinetIO.IOLink;
using Xunit;

namespace ProfinetIO.Tests
{
    /// <summary>279: the IO-Link master's port configuration and port status records (IOLinkData).</summary>
    public class IOLinkRecordTests
    {
        [Fact]
        public void PortConfigurationTakesTheIODDsIdsAndKeepsTheRestOfTheRecord()
        {
            byte[] data = { 0x10, 1, 4, 2, 0x05, 2, 3, 1, 20, 0x01, 0x2C, 0x00, 0x00, 0x01, 0x02, 0xEE };
            IOLinkPortConfigRecord record = IOLinkData.ReadPortConfigRecord(data);
            Assert.Equal(IOLinkPortMode.IOL_AUTOSTART, record.PortConfig.PortMode);
            Assert.Equal(IOLinkValidationBackup.TypeCompatibleV11BackupRestore, record.PortConfig.ValidationBackup);
            Assert.Equal((ushort)300, record.PortConfig.VendorID);
            Assert.Equal(258u, record.PortConfig.DeviceID);
            Assert.True(record.PNPortControl.EnablePortDiagnosis);
            Assert.False(record.PNPortControl.EnableProcessAlarm);
            Assert.True(record.PNPortControl.PortConfigurationSource);

            record.PortConfig.VendorID = 0x0310;
            record.PortConfig.DeviceID = 0x00ABCDEF;
            // The write copies the input record and changes only the vendor ID bytes 9 and 10
            // (0x03, 0x10) and the device ID bytes 11 to 14 (0x00ABCDEF), both big-endian. The
            // bytes before 9 and the last byte, 0xEE, stay as they were.
            byte[] adjusted = IOLinkData.WritePortConfigRecord(data, record);
            Assert.Equal(new byte[] { 0x10, 1, 4, 2, 0x05, 2, 3, 1, 20, 0x03, 0x10, 0x00, 0xAB, 0xCD, 0xEF, 0xEE }, adjusted);
            // The input array is left unchanged and still has 0x01 at byte 9.
            Assert.Equal(0x01, data[9]);

            // The configuration record above is 16 bytes, and 14 bytes is too short to read.
            Assert.Null(IOLinkData.ReadPortConfigRecord(new byte[14]));
        }

        [Fact]
        public void PortStatusGivesTheConnectedDeviceOrNothingForAShortAnswer()
        {
            // Vendor ID 300 is 0x012C and device ID 258 is 0x00000102, both stored big-endian.
            byte[] data = { 0x20, 1, 0, 0x80, 3, 0, 0x11, 2, 23, 4, 2, 0x01, 0x2C, 0, 0, 0x01, 0x02, 1 };
            IOLinkPortStatusRecord status = IOLinkData.ReadPortStatusRecord(data);
            Assert.Equal(0x80, status.PQI);
            Assert.Equal(0x11, status.PortStatus.RevisionID);
            Assert.Equal(4, status.PortStatus.InputDataLength);
            Assert.Equal((ushort)300, status.PortStatus.VendorID);
            Assert.Equal(258u, status.PortStatus.DeviceID);
            Assert.Equal(1, status.PortStatus.NumberOfDiags);
            // The status record above is 18 bytes, so one byte less reads as null.
            Assert.Null(IOLinkData.ReadPortStatusRecord(new byte[17]));
        }
    }
}
