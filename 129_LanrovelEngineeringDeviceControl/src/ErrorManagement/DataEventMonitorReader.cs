namespace Lanrovel.Engineering.Device.ControllerPlatform.Implementations.ErrorManagement {
    using System;
    using System.Globalization;
    using System.IO;
    using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
    using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services;

    /// <summary>
    /// Parses one binary event record and checks its trailing 32-bit checksum.
    /// </summary>
    public class DataEventMonitorReader : Reader, IDataEventMonitorReader {
        public DataEventMonitor DataEventMonitor { get; private set; }

        public DataEventMonitorReader(CultureInfo regionalSettings) : base(regionalSettings) {
        }

        /// <summary>
        /// Loads a data event monitor file. To check if the loaded file is okay use CheckChecksum.
        /// </summary>
        /// <param name="buffer">Complete file</param>
        /// <returns>True if the file could be loaded, otherwise false.</returns>
        public bool ReadDataEventMonitor(byte[] buffer) {
            // The fields are read in little-endian order, as BinaryReader does. A buffer shorter
            // than the record throws EndOfStreamException rather than returning false.
            var memoryStream = new MemoryStream(buffer);
            var binaryReader = new BinaryReader(memoryStream);

            memoryStream.Position = 0;

            this.DataEventMonitor = new DataEventMonitor();

            // The first byte is skipped and not stored.
            binaryReader.ReadByte();

            this.DataEventMonitor.EventLocation = binaryReader.ReadByte();
            this.DataEventMonitor.EventType = binaryReader.ReadByte();
            this.DataEventMonitor.EventNumberLowWord = binaryReader.ReadUInt16();
            this.DataEventMonitor.EventNumberHighWord = binaryReader.ReadUInt16();
            this.DataEventMonitor.TimeStampLowWord = binaryReader.ReadUInt32();
            this.DataEventMonitor.TimeStampHighWord = binaryReader.ReadUInt32();
            this.DataEventMonitor.EventStatus = binaryReader.ReadByte();
            byte parameterCount = binaryReader.ReadByte();

            this.DataEventMonitor.Parameters = this.ReadParametersV1(binaryReader, parameterCount);
            // The checksum is read as the last field. Bytes after it are ignored here, but
            // CheckChecksum always takes the final four bytes.
            this.DataEventMonitor.Checksum = binaryReader.ReadUInt32();

            binaryReader.Close();
            return true;
        }

        /// <summary>
        /// This method calculates the checksum over the package, but leaves out the checksum value at the end. Then it
        /// compares the calculate value with the stored checksum value.
        /// </summary>
        /// <param name="buffer">Complete file.</param>
        /// <returns>True if checksum is valid, otherwise false.</returns>
        public bool CheckChecksum(byte[] buffer) {
            // Buffers shorter than 4 bytes make Array.Copy throw.
            var checksumLength = 4;
            // copy 32 bit checksum
            var checksumBytes = new byte[checksumLength];
            Array.Copy(buffer, buffer.Length - checksumLength, checksumBytes, 0, checksumLength);
            // The stored checksum is read in machine byte order, which is little-endian on .NET
            // Framework targets.
            uint checksumString = BitConverter.ToUInt32(checksumBytes, 0);

            var dataBytes = new byte[buffer.Length - checksumLength];
            Array.Copy(buffer, dataBytes, dataBytes.Length);
            uint calculatedChecksum = LogbookChecksum.CalculateChecksum(dataBytes);

            if (checksumString == calculatedChecksum) {
                return true;
            }

            return false;
        }
    }
}
