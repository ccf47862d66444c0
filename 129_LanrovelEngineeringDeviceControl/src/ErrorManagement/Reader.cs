namespace Lanrovel.Engineering.Device.ControllerPlatform.Implementations.ErrorManagement
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;

    using Contracts.Model;
    using Contracts.Services;

    using Customization.Contracts.Services;

    using Resources = Lanrovel.Engineering.Device.ControllerPlatform.Implementations.Properties.Resources;

    /// <summary>
    ///     Reads the log book from the device
    /// </summary>
    public class Reader
    {
        #region Fields

        /// <summary>
        /// This culture is used only to format the unsupported-version message.
        /// </summary>
        private readonly CultureInfo regionalSettings;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="Reader" /> class.
        /// </summary>
        /// <param name="regionalSettings">The regional settings.</param>
        public Reader(CultureInfo regionalSettings) => this.regionalSettings = regionalSettings;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the logbook.
        /// </summary>
        public Logbook Logbook { get; private set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Reads the log file.
        /// </summary>
        /// <param name="stream">
        /// The stream with the logbook data.
        /// </param>
        /// <returns>The result of reading the logbook.</returns>
        public Result ReadLogFile(Stream stream)
        {
            // The whole stream is read once into a buffer for the checksum and then rewound so
            // parsing starts at byte 0. The stream must be seekable and report its Length, and a
            // length above int.MaxValue breaks the cast.
            var reader = new BinaryReader(stream);
            var buffer = reader.ReadBytes((int)stream.Length);
            stream.Position = 0;
            var result = ReadLogFile(reader);
            // Closing the BinaryReader also closes the caller's stream.
            reader.Close();
            // A failed parse returns here with its own message, so the checksum branch below is
            // reached only when parsing succeeds. CheckChecksum knows the layouts of 0x1000 and
            // 0x1001 only, so a parsed 0x1002 file is returned as it was read.
            if (!result.Success || this.Logbook.LogbookFileVersion > 0x1001)
            {
                return result;
            }

            if (!CheckChecksum(buffer))
            {
                return new Result(false, Resources.InvalidChecksum);
            }

            return new Result(true, Resources.ReadLogBookSucceeded);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns false when no Logbook was read and for any file version other than 0x1000 and
        /// 0x1001, including 0x1002.
        /// </summary>
        private bool CheckChecksum(byte[] buffer)
        {
            if (Logbook == null)
            {
                return false;
            }

            if (Logbook.LogbookFileVersion == 0x1000)
            {
                var data = new byte[buffer.Length];
                // Bytes 0 to 7 of the copy stay zero, so both the version and the stored checksum
                // are left out. For example, in a 100-byte file only bytes 8 to 99 are copied. A
                // buffer shorter than 8 bytes makes the copy throw.
                Array.Copy(buffer, 8, data, 8, buffer.Length - 8);
                var checksum = LogbookChecksum.CalculateChecksum(data);
                return Logbook.Checksum == checksum;
            }

            if (Logbook.LogbookFileVersion == 0x1001)
            {
                var data = new byte[buffer.Length];
                buffer.CopyTo(data, 0);

                // ignore the checksum in dword 1
                data[4] = 0;
                // For 0x1001 the version bytes are kept and only the stored checksum bytes 4 to 7
                // are zeroed.
                data[5] = 0;
                data[6] = 0;
                data[7] = 0;
                var checksum = LogbookChecksum.CalculateChecksum(data);
                return Logbook.Checksum == checksum;
            }

            return false;
        }

        /// <summary>
        /// Reads the log file.
        /// </summary>
        /// <param name="reader">
        /// The reader.
        /// </param>
        /// <returns>The result of reading the logbook.</returns>
        private Result ReadLogFile(BinaryReader reader)
        {
            // The header is version, checksum, cookie, header size, two 64-bit values, entry count
            // and cookie, which is 4+4+4+4+8+8+4+4 = 40 bytes before the first entry.
            var fileVersion = reader.ReadUInt32();

            // Versions above 0x1002 are rejected before a new Logbook is created, so Logbook is
            // not replaced.
            if (fileVersion > 0x1002)
            {
                var customization = SystemManager.GetService<ICustomization>();
                var message = string.Format(
                    this.regionalSettings, 
                                            customization.ReplaceProductNames(Resources.InvalidLogbookVersion),
                    fileVersion);
                return new Result(
                    false, 
                    Resources.LogbookWrongFormat, 
                    message);
            }

            // A new Logbook is created on each read, so entries from an earlier read on the same
            // Reader are not carried over.
            this.Logbook = new Logbook(fileVersion);
            this.Logbook.Checksum = reader.ReadUInt32();
            reader.ReadUInt32(); //// magic cookie
            reader.ReadUInt32(); //// header size
            reader.ReadUInt64(); //// timestamp start

            reader.ReadUInt64();
            // The entry count is taken as stored. If the stream is shorter than that count needs,
            // BinaryReader throws EndOfStreamException.
            var numberOfEntries = reader.ReadUInt32();

            reader.ReadUInt32(); //// magic cookie
            for (var index = 0; index < numberOfEntries; index++)
            {
                var item = ReadLogEntry(reader, fileVersion);
                // An entry with an unknown version comes back null and is skipped, but it still
                // uses up one slot of the count.
                if (item != null)
                {
                    this.Logbook.AddItem(item);
                }
            }

            return new Result(true, null);
        }

        /// <summary>
        /// Reads the log entry.
        /// </summary>
        /// <param name="reader">
        /// The binary reader.
        /// </param>
        /// <param name="fileVersion"> File version</param>
        /// <returns>
        /// The <see cref="LogbookItem"/>.
        /// </returns>
        private LogbookItem ReadLogEntry(BinaryReader reader, uint fileVersion)
        {
            // The stored length is used only to skip entries of unknown version. A length below 3
            // makes the skip count negative, and ReadBytes then throws.
            var length = reader.ReadUInt16();
            var entryNumber = reader.ReadUInt32();

            // Files before 0x1001 have no per-entry version byte, and their entries are always
            // read as version 0.
            var fileEntryVersion = 0;
            if (fileVersion >= 0x1001)
            {
                fileEntryVersion = reader.ReadByte();
            }

            if (fileEntryVersion > 0x02)
            {
                reader.ReadBytes(length - 3);
                return null;
            }

            LogbookItem item = null;
            switch (fileEntryVersion)
            {
                case 0x00:
                    item = ReadLogLineV0(reader);
                    break;
                case 0x01:
                    item = ReadLogLineV1(reader);
                    break;
                case 0x02:
                    item = this.ReadLogLineV2(reader);
                    break;
            }

            if (item != null)
            {
                // The trailing per-entry checksum is stored but not verified here.
                item.Checksum = reader.ReadUInt32();
                item.Length = length;
                item.EntryNumber = entryNumber;
            }

            return item;
        }

        /// <summary>
        /// Reads the log line version 0.
        /// </summary>
        /// <param name="reader">
        /// The binary reader.
        /// </param>
        /// <returns>
        /// The <see cref="LogbookItem"/>.
        /// </returns>
        private LogbookItem ReadLogLineV0(BinaryReader reader)
        {
            // Read order must match the binary layout exactly. The discarded reads keep the stream
            // aligned with the next field.
            var item = new LogbookItem(Logbook) { EntryVersion = 0x00, Layer = reader.ReadUInt16() };

            reader.ReadUInt32();
            item.TimeStampLowWord = reader.ReadUInt32();
            item.TimeStampHighWord = reader.ReadUInt32();
            item.Severity = reader.ReadByte();
            reader.ReadUInt16();
            item.EventId = reader.ReadUInt16();
            var numberOfCompareValues = reader.ReadByte();
            item.AddParameterRange(ReadParametersV0(reader, numberOfCompareValues));

            return item;
        }

        /// <summary>
        /// Reads the log line version 1.
        /// </summary>
        /// <param name="reader">
        /// The binary reader.
        /// </param>
        /// <returns>
        /// The <see cref="LogbookItem"/>.
        /// </returns>
        private LogbookItem ReadLogLineV1(BinaryReader reader)
        {
            // Unlike version 0, the layer is one byte here and the timestamp comes after the event
            // data.
            var item = new LogbookItem(Logbook) { EntryVersion = 0x01 };

            reader.ReadByte();
            item.Layer = reader.ReadByte();
            item.TextListId = reader.ReadUInt16();
            reader.ReadUInt32();
            item.InstanceTypeId = reader.ReadUInt16();
            item.EventId = reader.ReadUInt16();
            item.EventCounter = reader.ReadUInt16();
            item.Severity = reader.ReadByte();
            reader.ReadUInt16();
            item.TimeStampLowWord = reader.ReadUInt32();
            item.TimeStampHighWord = reader.ReadUInt32();
            var numberOfCompareValues = reader.ReadByte();
            item.AddParameterRange(ReadParametersV1(reader, numberOfCompareValues));

            return item;
        }

        /// <summary>
        /// Reads the log line version 2.
        /// </summary>
        /// <param name="reader">
        /// The binary reader.
        /// </param>
        /// <returns>
        /// The <see cref="LogbookItem"/>.
        /// </returns>
        private LogbookItem ReadLogLineV2(BinaryReader reader)
        {
            // The layout is that of version 1, except that the four bytes version 1 discards are
            // kept as InstanceId. Target group, one discarded byte and event control also sit
            // between the count and the parameters.
            var item = new LogbookItem(Logbook) { EntryVersion = 0x02 };

            reader.ReadByte();
            item.Layer = reader.ReadByte();
            item.TextListId = reader.ReadUInt16();
            item.InstanceId = reader.ReadUInt32();
            item.InstanceTypeId = reader.ReadUInt16();
            item.EventId = reader.ReadUInt16();
            item.EventCounter = reader.ReadUInt16();
            item.Severity = reader.ReadByte();
            reader.ReadUInt16();
            item.TimeStampLowWord = reader.ReadUInt32();
            item.TimeStampHighWord = reader.ReadUInt32();
            var numberOfCompareValues = reader.ReadByte();
            item.TargetGroup = reader.ReadByte();
            reader.ReadByte();
            item.EventControl = reader.ReadByte();
            item.AddParameterRange(ReadParametersV1(reader, numberOfCompareValues));

            return item;
        }

        /// <summary>
        /// Reads the parameters v0.
        /// </summary>
        /// <param name="reader">Binary Reader.</param>
        /// <param name="numberOfParameters">Number of parameter.</param>
        /// <returns>Parameter List.</returns>
        private IEnumerable<Parameter> ReadParametersV0(BinaryReader reader, byte numberOfParameters)
        {
            var parameters = new List<Parameter>();

            for (var x = 0; x < numberOfParameters; x++)
            {
                var parameter = new Parameter();
                // ReadChar decodes one character using the reader's encoding, UTF-8 by default, so
                // each of these reads may use more than one byte.
                reader.ReadChar();
                reader.ReadChar();
                parameter.Length = reader.ReadByte();
                parameter.Value = reader.ReadBytes(parameter.Length);
                parameters.Add(parameter);
            }

            return parameters;
        }

        /// <summary>
        /// Reads the parameters v1.
        /// </summary>
        /// <param name="reader">
        /// The binary reader.
        /// </param>
        /// <param name="numberOfParameters">
        /// The number of parameters.
        /// </param>
        /// <returns>
        /// The list of <see cref="Parameter"/>.
        /// </returns>
        protected IEnumerable<Parameter> ReadParametersV1(BinaryReader reader, byte numberOfParameters)
        {
            var parameters = new List<Parameter>();

            for (var x = 0; x < numberOfParameters; x++)
            {
                var parameter = new Parameter();
                var dataTypeValue = reader.ReadUInt16();
                try
                {
                    parameter.DataType = (ParameterDataType)dataTypeValue;
                }
                catch
                {
                    parameter.DataType = ParameterDataType.None;
                }

                // The length is a single byte, so a parameter value holds at most 255 bytes.
                parameter.Length = reader.ReadByte();
                parameter.Value = reader.ReadBytes(parameter.Length);
                parameters.Add(parameter);
            }

            return parameters;
        }

        #endregion
    }
}
