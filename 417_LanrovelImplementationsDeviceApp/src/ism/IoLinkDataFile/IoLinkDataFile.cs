/*
 * Loads an IO-Link data file laid out in fixed segments for ports 1 to 4. The input is copied into
 * memory and the file header is read from offset 0. Then, in three passes, the code seeks to each
 * port's port configuration, data storage header and data storage data. Each result goes into a
 * dictionary keyed by port number. A record whose closing flag does not match throws out of Read,
 * so no partly filled file is returned. The Get methods return null for port numbers that were not
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.IoLinkDataFile;

namespace Lanrovel.Implementations.DeviceApplication.ism.IoLinkDataFile
{
    public class IoLinkDataFile : IIoLinkDataFile
    {
        /// <summary>
        /// Ports are numbered 1 to CountOfPorts, and every section holds one fixed-size segment per
        /// port.
        /// </summary>
        internal const int CountOfPorts = 4;
        internal const int PositionOfFirstPortConfiguration = 256;   // Byte 0x    100
        internal const int PortConfigurationSegmentSize = 128;       // Byte 0x     80
        internal const int PositionOfFirstDataStorageHeader = 768;   // Byte 0x    300
        internal const int DataStorageHeaderSegmentSize = 128;       // Byte 0x     80
        internal const int PositionOfFirstDataStorageData = 1280;    // Byte 0x    500
        /// <summary>
        /// For example, port 4's data storage data starts at 1280 + 3 × 2176 = 7808.
        /// </summary>
        internal const int DataStorageDataSegmentSize = 2176;        // Byte 0x    880

        public IFileHeader FileHeader { get; private set; }
        /// <summary>
        /// These dictionaries are created with the instance and filled only by Read.
        /// </summary>
        public IDictionary<int, IPortConfiguration> PortConfigurations  // PortNumber is key
        {
            get;
        } = new Dictionary<int, IPortConfiguration>();
        // PortNumber is key
        public IDictionary<int, IDataStorageHeader> DataStorageHeaders { get; } = new Dictionary<int, IDataStorageHeader>();
        // Portnumber is key
        public IDictionary<int, IDataStorageData> DataStorageData { get; } = new Dictionary<int, IDataStorageData>();

        public static IoLinkDataFile Read(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            IoLinkDataFile ioLinkDataFile = new IoLinkDataFile();

            using (MemoryStream inputStream = new MemoryStream())
            {
                IoLinkDataFileReader reader = null;

                try
                {
                    // Setting Position requires a seekable stream; a non-seekable one throws
                    // NotSupportedException here.
                    stream.Position = 0;
                    stream.CopyTo(inputStream);
                    // CopyTo leaves the memory stream at its end. The reader's constructor rewinds
                    // it to 0, so the file header is read from the first byte.
                    reader = new IoLinkDataFileReader(inputStream);

                    // ReadFileHeader
                    ioLinkDataFile.FileHeader = Lanrovel.Implementations.DeviceApplication.ism.IoLinkDataFile.FileHeader.Read(reader);

                    // ReadPortConfiguration for each port
                    for (int portIndex = 1; portIndex <= CountOfPorts; portIndex++)
                    {
                        // For port 3, the position is 256 + 2 × 128 = 512.
                        int position = GetPortConfigurationPosition(portIndex);
                        reader.SetPosition(position);
                        PortConfiguration portConfiguration = PortConfiguration.Read(reader, portIndex);
                        // Add throws on a duplicate key. Each port is added once, to a freshly
                        // created instance.
                        ioLinkDataFile.PortConfigurations.Add(portIndex, portConfiguration); // PortNumber is key
                    }

                    // read DataStorageHeader
                    for (int portIndex = 1; portIndex <= CountOfPorts; portIndex++)
                    {
                        int position = GetDataStorageHeaderPosition(portIndex);
                        reader.SetPosition(position);
                        DataStorageHeader dataStorageHeader = DataStorageHeader.Read(reader, portIndex);
                        ioLinkDataFile.DataStorageHeaders.Add(portIndex, dataStorageHeader); // PortNumber is key
                    }

                    // read DataStorageData
                    for (int portIndex = 1; portIndex <= CountOfPorts; portIndex++)
                    {
                        int position = GetDataStorageDataPosition(portIndex);
                        reader.SetPosition(position);
                        DataStorageData dataStorageData = Lanrovel.Implementations.DeviceApplication.ism.IoLinkDataFile.DataStorageData.Read(reader, portIndex);
                        ioLinkDataFile.DataStorageData.Add(portIndex, dataStorageData); // PortNumber is key
                    }
                }
                finally
                {
                    // reader is still null if the copy failed, hence the null-conditional call.
                    reader?.Close();
                    inputStream.Close();
                }
            }

            return ioLinkDataFile;
        }

        public IPortConfiguration GetPortConfiguration(int portNumber)
        {
            // An unknown port number, such as 0 or 5, gives null rather than an exception.
            return PortConfigurations.TryGetValue(portNumber, out IPortConfiguration portConfiguration) == false ? null : portConfiguration;
        }

        public IDataStorageHeader GetDataStorageHeader(int portNumber)
        {
            return DataStorageHeaders.TryGetValue(portNumber, out IDataStorageHeader dataStorageHeader) == false ? null : dataStorageHeader;
        }

        public IDataStorageData GetDataStorageData(int portNumber)
        {
            return DataStorageData.TryGetValue(portNumber, out IDataStorageData dataStorageData) == false ? null : dataStorageData;
        }

        private static int GetPortConfigurationPosition(int portIndex)
        {
            // Port 1 maps to 256 and port 4 to 256 + 3 × 128 = 640. Port 0 would give 128, which
            // lies before the section.
            return PositionOfFirstPortConfiguration + ((portIndex - 1) * PortConfigurationSegmentSize);
        }

        private static int GetDataStorageHeaderPosition(int portIndex)
        {
            // Port 2 maps to 768 + 128 = 896.
            return PositionOfFirstDataStorageHeader + ((portIndex - 1) * DataStorageHeaderSegmentSize);
        }

        private static int GetDataStorageDataPosition(int portIndex)
        {
            // Port 2 maps to 1280 + 2176 = 3456.
            return PositionOfFirstDataStorageData + ((portIndex - 1) * DataStorageDataSegmentSize);
        }
    }
}
