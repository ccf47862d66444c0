using System;

namespace PELTELOR.ElreVia.ProfinetIO.IOLink
{
    /// <summary>
    /// The IO-Link master's port records (IOLinkData.cs): the port configuration record that the configuration
    /// downloads as record data of the IO-Link port submodule, and the port status record read from the device. Both
    /// hold the fields of their classes in that order, one byte each, the vendor ID in two and the device ID in four
    /// bytes, big endian as PROFINET sends them; the port control flags are the bits 0-4 of one byte.
    /// </summary>
    internal static partial class IOLinkData
    {
        internal const int PortConfigRecordLength = 15;
        internal const int PortStatusRecordLength = 18;

        /// <summary>The port configuration of a record's data; null when the data is shorter than the record.</summary>
        internal static IOLinkPortConfigRecord ReadPortConfigRecord(byte[] data)
        {
            if (data == null || data.Length < PortConfigRecordLength)
                return null;
            IOLinkPortConfigRecord record = new IOLinkPortConfigRecord();
            record.BlockType = data[0];
            record.BlockVersion = data[1];
            record.InputLength = data[2];
            record.OutputLength = data[3];
            byte control = data[4];
            record.PNPortControl.EnablePortDiagnosis = (control & 0x01) != 0;
            record.PNPortControl.EnableProcessAlarm = (control & 0x02) != 0;
            record.PNPortControl.PortConfigurationSource = (control & 0x04) != 0;
            record.PNPortControl.EnableInputFraction = (control & 0x08) != 0;
            record.PNPortControl.EnablePullPlug = (control & 0x10) != 0;
            record.PortConfig.PortMode = (IOLinkPortMode)data[5];
            record.PortConfig.ValidationBackup = (IOLinkValidationBackup)data[6];
            record.PortConfig.IQ_Behavior = (IOLinkIQBehavior)data[7];
            record.PortConfig.PortCycleTime = data[8];
            record.PortConfig.VendorID = (ushort)ReadBigEndian(data, 9, 2);
            record.PortConfig.DeviceID = ReadBigEndian(data, 11, 4);
            return record;
        }

        /// <summary>
        /// A copy of the record's data with the port configuration written into it; bytes after the record stay as
        /// they were, and data shorter than the record is lengthened.
        /// </summary>
        internal static byte[] WritePortConfigRecord(byte[] data, IOLinkPortConfigRecord record)
        {
            byte[] result = new byte[Math.Max(data != null ? data.Length : 0, PortConfigRecordLength)];
            if (data != null)
                Array.Copy(data, result, data.Length);
            result[0] = record.BlockType;
            result[1] = record.BlockVersion;
            result[2] = record.InputLength;
            result[3] = record.OutputLength;
            IOLinkPNPortControl control = record.PNPortControl;
            result[4] = (byte)((control.EnablePortDiagnosis ? 0x01 : 0) | (control.EnableProcessAlarm ? 0x02 : 0)
                | (control.PortConfigurationSource ? 0x04 : 0) | (control.EnableInputFraction ? 0x08 : 0) | (control.EnablePullPlug ? 0x10 : 0));
            result[5] = (byte)record.PortConfig.PortMode;
            result[6] = (byte)record.PortConfig.ValidationBackup;
            result[7] = (byte)record.PortConfig.IQ_Behavior;
            result[8] = record.PortConfig.PortCycleTime;
            WriteBigEndian(result, 9, 2, record.PortConfig.VendorID);
            WriteBigEndian(result, 11, 4, record.PortConfig.DeviceID);
            return result;
        }

        /// <summary>The port status the device answered; null when the answer is shorter than the record.</summary>
        internal static IOLinkPortStatusRecord ReadPortStatusRecord(byte[] data)
        {
            if (data == null || data.Length < PortStatusRecordLength)
                return null;
            IOLinkPortStatusRecord record = new IOLinkPortStatusRecord();
            record.BlockType = data[0];
            record.BlockVersion = data[1];
            record.FieldbusStatus = data[2];
            record.PQI = data[3];
            IOLinkPortStatusList status = record.PortStatus;
            status.PortStatusInfo = data[4];
            status.PortQualityInfo = data[5];
            status.RevisionID = data[6];
            status.TransmissionRate = data[7];
            status.MasterCycleTime = data[8];
            status.InputDataLength = data[9];
            status.OutputDataLength = data[10];
            status.VendorID = (ushort)ReadBigEndian(data, 11, 2);
            status.DeviceID = ReadBigEndian(data, 13, 4);
            status.NumberOfDiags = data[17];
            return record;
        }

        private static uint ReadBigEndian(byte[] data, int offset, int length)
        {
            uint value = 0;
            for (int i = 0; i < length; i++)
                value = (value << 8) | data[offset + i];
            return value;
        }

        private static void WriteBigEndian(byte[] data, int offset, int length, uint value)
        {
            for (int i = length - 1; i >= 0; i--)
            {
                data[offset + i] = (byte)value;
                value >>= 8;
            }
        }
    }
}
